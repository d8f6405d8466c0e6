/*
 * Root of Items.json: foods, medicines and special items as three separate lists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ItemFormat
{
    public List<SupplyInfo> foods;
    public List<SupplyInfo> medicines;
    public List<SpecialInfo> specials;
}
