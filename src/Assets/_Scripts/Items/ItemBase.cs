/*
 * Fields shared by food, medicine, special and skill records, indexed together by ID.
 */
using System;

[Serializable]
public class ItemBase
{
    public string ID;
    public string Name;
    public ItemType type;
    public ItemLevel itemLevel;
    public string description;
    public bool notUsable;
    public bool plotLoot;
}
