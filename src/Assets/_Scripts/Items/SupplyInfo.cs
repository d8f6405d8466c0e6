/*
 * Food or medicine record: price, crafting materials, flat recoveries and maximum bonuses for
 * health, hunger, neili and tili, plus stats to add and stat numbers to remove.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SupplyInfo : ItemBase
{
    public int price;
    public List<string> craftingMat;

    #region Attributes
    public int healthRecover;
    public int maxHealthBonus;
    public int hungerRecover;
    public int maxhungerBonus;
    public int neiliRecovery;
    public int maxNeiliBonus;
    public int tiliRecovery;
    public int maxTiliBonus;
    #endregion

    #region Stats
    public List<StatAndStack> statAndStack;
    public List<int> removeStat;
    #endregion
}
