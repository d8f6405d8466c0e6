/*
 * Resolves one explore attempt at this location, called by the base class once the progress bar
 * finishes. The outcome is either a battle or a set of rewards, never both. A battle can only come
 * up while tempDataBlock.IsMetEnemy is still false, and it then sets that flag. The rewards are
 * always money, often medicine and sometimes a Miji, and the text for each is appended to the
 * returned string.
 */
using UnityEngine;

public class BackMountWindow : ExploreWindow {
    protected override string CalculateRewardStuff() {
        // Random.Range with ints excludes the upper bound, so 0 to 99 below 25 is a 25% chance.
        if (!Singleton<GameManager>.Instance.tempDataBlock.IsMetEnemy && Random.Range(0, 100) < 25) {
            int enemyIndex = StaticData.PickEnemyIndexByDay();
            StartBattle(enemyIndex);
            Singleton<GameManager>.Instance.tempDataBlock.IsMetEnemy = true;
            return string.Format("遭遇到了{0}", (EnemyName)enemyIndex);
        }
        string RewardText = RewardMoney();

        // A roll of 1 to 100 below 70 wins 69 times in 100.
        if (Random.Range(1, 101) < 70) {
            RewardText += RewardMedi();
        }
        // The chance drops by one point for each Miji owned or learned. With 3 owned and 2 learned
        // the threshold is 10 - 5 = 5, so rolls 1 to 4 win. At 9 or more combined, no roll can
        // pass.
        if (Random.Range(1, 101) < 10 - gd.OwnedMiji.Count - gd.LearnedMiji.Count) {
            RewardText += RewardMiJi();
        }
        return RewardText;
    }

    public string RewardMedi() {
        // Every medicine that is not plot loot is a candidate, keyed by ID and weighted by its
        // item level.
        System.Collections.Generic.Dictionary<string, int> weightTable = new System.Collections.Generic.Dictionary<string, int>();
        foreach (var item in DataBaseAccess.AllMedis) {
            if (!item.Value.plotLoot) {
                weightTable.Add(item.Value.ID, StaticData.Weight(item.Value.itemLevel));
            }
        }
        Debug.Log("可能食物数量" + weightTable.Count);

        string ID = StaticData.PickItemByWeight(weightTable);

        SupplyInfo info = DataBaseAccess.AllMedis[ID];

        int count = 1;
        // A heavier level raises the double chance. For a weight of 30, the result is 5 + 30/6 =
        // 10, so rolls 1 to 9 give two units.
        int ProbabilityOfDoubleNum = 5 + StaticData.Weight(info.itemLevel) / 6;
        int roll = Random.Range(1, 101);
        if (roll < ProbabilityOfDoubleNum) {
            count = 2;
        }
        string RewardText = string.Format("获得药物： {0} X{1}\n", info.Name, count.ToString());
        gd.GetItem(ID, count);

        // Dropping the first pick from the table makes the optional second medicine a different
        // one.
        weightTable.Remove(ID);
        if (Random.Range(1, 101) < 30) {
            ID = StaticData.PickItemByWeight(weightTable);

            info = DataBaseAccess.AllMedis[ID];


            count = 1;
            ProbabilityOfDoubleNum = 5 + StaticData.Weight(info.itemLevel) / 6;
            roll = Random.Range(1, 101);
            if (roll < ProbabilityOfDoubleNum) {
                count = 2;
            }
            RewardText += string.Format("获得药物： {0} X{1}\n", info.Name, count.ToString());
            gd.GetItem(ID, count);
        }
        return RewardText;
    }
}
