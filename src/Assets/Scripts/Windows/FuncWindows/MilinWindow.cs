/*
 * Rolls the rewards of one exploration trip. An enemy encounter can happen while
 * tempDataBlock.IsMetEnemy is unset; otherwise the trip grants money, maybe food, and rarely a
 * manual whose odds fall as more manuals are owned or learned. RewardFood picks foods by level
 * weight, skipping plot loot, and may grant a second, different food.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MilinWindow : ExploreWindow
{
    protected override string CalculateRewardStuff()
    {

        // Random.Range(0, 100) yields 0 to 99, so this is a 25% chance; the fight returns early,
        // so no other reward is given that roll.
        if (!Singleton<GameManager>.Instance.tempDataBlock.IsMetEnemy && Random.Range(0, 100) < 25)
        {
            int id = StaticData.PickEnemyIndexByDay();
            StartBattle(id);
            Singleton<GameManager>.Instance.tempDataBlock.IsMetEnemy = true;
            return "遭遇到了" + ((EnemyName)id).ToString();
        }
        string rewardText = string.Empty;
        rewardText = RewardMoney();

        // Range(1, 101) yields 1 to 100, so "< 50" passes on 49 of 100 rolls.
        if(Random.Range(1, 101) < 50)
        {
            rewardText += RewardFood();
        }

        // Example: 3 owned plus 2 learned gives "< 10", which is 9 of 100 rolls; with 14 or more
        // manuals in total it never passes.
        if (Random.Range(1, 101) < 15 - gd.OwnedMiji.Count - gd.LearnedMiji.Count)
        {
            rewardText += RewardMiJi();
        }

        return rewardText;
    }

    public string RewardFood()
    {
        string rewardText = string.Empty;

        Dictionary<string, int> getAbleFoods = new Dictionary<string, int>();
        foreach (var item in DataBaseAccess.AllFood)
        {
            if (item.Value.plotLoot)
            {
                continue;
            }
            getAbleFoods.Add(item.Value.ID, StaticData.Weight(item.Value.itemLevel));

        }
        Debug.Log("可能食物数量" + getAbleFoods.Count);
        var rewardedFood = StaticData.PickItemByWeight(getAbleFoods);
        SupplyInfo foodInfo = DataBaseAccess.AllFood[rewardedFood];
        int weight = StaticData.Weight(foodInfo.itemLevel);
        int amount;
        int roll = Random.Range(1, 101);
        // Heavier foods get more copies. Example: weight 20 gives chance1 15 and chance2 45, so
        // rolls 1 to 14 grant 3, rolls 15 to 44 grant 2, and the rest grant 1.
        int chance1 = 10 + weight / 4;
        int chance2 = chance1 + 25 + weight / 4;
        if (roll < chance1)
        {
            amount = 3;
        }
        else if (roll < chance2)
        {
            amount = 2;
        }
        else
        {
            amount = 1;
        }

        rewardText = "获得食物： " + foodInfo.Name + " X" + amount + "\n";
        gd.GetItem(rewardedFood, amount, true);

        // Removing the first pick makes the optional second food a different one.
        getAbleFoods.Remove(rewardedFood);

        if (Random.Range(1, 101) < 50)
        {

            rewardedFood = StaticData.PickItemByWeight(getAbleFoods);
            foodInfo = DataBaseAccess.AllFood[rewardedFood];
            weight = StaticData.Weight(foodInfo.itemLevel);
            amount = 0;
            roll = Random.Range(1, 101);
            // The second pick divides weight by 6, so its bonus for extra copies is smaller than
            // the first pick's.
            chance1 = 10 + weight / 6;
            chance2 = chance1 + 25 + weight / 6;
            if (roll < chance1)
            {
                amount = 3;
            }
            else if (roll < chance2)
            {
                amount = 2;
            }
            else
            {
                amount = 1;
            }

            rewardText += "获得食物： " + foodInfo.Name + " X" + amount + "\n";
            gd.GetItem(rewardedFood, amount, true);

        }

        return rewardText;
    }
}
