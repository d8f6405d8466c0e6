/*
 * Adds every Trivial-level food to the base shop's candidate pool, each weighted by
 * StaticData.Weight of its level.
 */
using UnityEngine;
using DG.Tweening;
public class MarketWindow : ShopWindowBase
{
    public override void InitPossibleItem()
    {
        base.InitPossibleItem();
        foreach(var pair in DataBaseAccess.AllFood)
        {
            var food = pair.Value;
            if(food.itemLevel == ItemLevel.Trivial)
            {
                allPossibleItems.Add(food, StaticData.Weight(food.itemLevel));
            }
        }
    }
}
