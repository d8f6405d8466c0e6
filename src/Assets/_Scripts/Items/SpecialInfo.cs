/*
 * Special item record adding a money reward, recipe IDs and item rewards.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SpecialInfo : ItemBase
{
    public bool uncertainLoot;
    public int rewardMoney;
    public List<string> rewardRecipes;
    public List<ItemIDAndNum> rewardItems;
}
