using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MilinWindow : ExploreWindow
{
    protected override string CalculateRewardStuff()
    {

        if (!Singleton<GameManager>.Instance.tempDataBlock.IsMetEnemy && Random.Range(0, 100) < 25)
        {
            int id = StaticData.PickEnemyIndexByDay();
            StartBattle(id);
            Singleton<GameManager>.Instance.tempDataBlock.IsMetEnemy = true;
            return "遭遇到了" + ((EnemyName)id).ToString();
        }
        string tmpString = string.Empty;
        tmpString = RewardMoney();

        if(Random.Range(1, 101) < 50)
        {
            tmpString += RewardFood();
        }

        if (Random.Range(1, 101) < 15 - gd.OwnedMiji.Count - gd.LearnedMiji.Count)
        {
            tmpString += RewardMiJi();
        }

        return tmpString;
    }

    public string RewardFood()
    {
        string tmpString = string.Empty;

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
        SupplyInfo item1 = DataBaseAccess.AllFood[rewardedFood];
        int rarity1 = StaticData.Weight(item1.itemLevel);
        int amount;
        int rand1 = Random.Range(1, 101);
        int chance1 = 10 + rarity1 / 4;
        int chance2 = chance1 + 25 + rarity1 / 4;
        if (rand1 < chance1)
        {
            amount = 3;
        }
        else if (rand1 < chance2)
        {
            amount = 2;
        }
        else
        {
            amount = 1;
        }

        tmpString = "获得食物： " + item1.Name + " X" + amount + "\n";
        gd.GetItem(rewardedFood, amount, true);

        getAbleFoods.Remove(rewardedFood);

        if (Random.Range(1, 101) < 50)
        {

            rewardedFood = StaticData.PickItemByWeight(getAbleFoods);
            item1 = DataBaseAccess.AllFood[rewardedFood];
            rarity1 = StaticData.Weight(item1.itemLevel);
            amount = 0;
            rand1 = Random.Range(1, 101);
            chance1 = 10 + rarity1 / 6;
            chance2 = chance1 + 25 + rarity1 / 6;
            if (rand1 < chance1)
            {
                amount = 3;
            }
            else if (rand1 < chance2)
            {
                amount = 2;
            }
            else
            {
                amount = 1;
            }

            tmpString += "获得食物： " + item1.Name + " X" + amount + "\n";
            gd.GetItem(rewardedFood, amount, true);

        }

        return tmpString;
    }
}
