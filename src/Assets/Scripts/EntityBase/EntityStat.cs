/*
 * Holds a stack count per status type for one entity and ticks them at turn over. AddStat,
 * LostStat and RemoveStat edit the counts. OnTurnOver passes the Poisoned and Blood counts to the
 * two callbacks, then lowers every count by one and drops any that reach zero. The owner must
 * assign both callbacks before the first tick with either status; Enemy.Spawn does this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EntityStat
{
    /// <summary>
    /// A missing key means the status is absent.
    /// </summary>
    public Dictionary<StatType, int> stats = new Dictionary<StatType, int>();

    public Action<int> TakePoisonDmgAct;

    public Action<float> TakeBloodDmgAct;
    
    /// <summary>
    /// Adds to an existing count or creates the entry; with the default stack of 0, a new status is
    /// stored with a count of 0.
    /// </summary>
    public void AddStat(StatType thisState, int stack = 0)
    {
        if (stats.ContainsKey(thisState))
        {
            stats[thisState] += stack;
        }
        else
        {
            stats.Add(thisState, stack);
        }
    }

    /// <summary>
    /// The entry is removed only when the result is exactly 0.
    /// </summary>
    public void LostStat(StatType thisState, int stack = 1)
    {
        if (stats.ContainsKey(thisState))
        {
            stats[thisState] -= stack;
            if (stats[thisState] == 0)
            {
                stats.Remove(thisState);
            }
        }
        else
        {
            Debug.LogError("该状态不存在");
        }
    }


    /// <summary>
    /// The counts are ticked on a copy, because changing stats while enumerating it would throw.
    /// </summary>
    public void OnTurnOver(Action action = null)
    {
        // 如果没有状态，那就没必要做下面的事情
        if (stats.Count <= 0)
        {
            return;
        }

        // 创建新的字典
        Dictionary<StatType, int> newStats = new Dictionary<StatType, int>();
        // 复制旧字典的所有键值对到新字典中
        foreach (var keyValuePair in stats)
        {
            newStats.Add(keyValuePair.Key, keyValuePair.Value);
        }

        foreach (var keyValuePair in stats)
        {
            if (keyValuePair.Key == StatType.Poisoned)
            {
                // The callback gets the count from before this turn's decrement: 3 Poisoned stacks
                // deal 3 now and leave 2.
                TakePoisonDmgAct(newStats[keyValuePair.Key]);
            }

            if (keyValuePair.Key == StatType.Blood)
            {
                // The Blood count is passed as a float; Enemy reads it as a percentage of maximum
                // health.
                TakeBloodDmgAct(newStats[keyValuePair.Key]);
            }

            newStats[keyValuePair.Key]--;
            if (newStats[keyValuePair.Key] <= 0)
            {
                newStats.Remove(keyValuePair.Key);
            }
        }

        // 在遍历完成后，将新的字典放回原对象
        stats = newStats;
        // Runs only if at least one status existed, because the empty case returns early.
        action?.Invoke();
    }

    public void RemoveStat(StatType thisStat)
    {
        if (stats.ContainsKey(thisStat))
        {
            stats.Remove(thisStat);
        }
        else
        {
            Debug.LogWarning("no such stat");
        }
    }
}
