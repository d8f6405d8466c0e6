/*
 * Adds 25 Dodge stacks on spawn, after base.Spawn has created the stats.
 */
using UnityEngine;

public class Enemy_Monkey : Enemy
{
    public override void Spawn()
    {
        base.Spawn();
        stats.AddStat(StatType.Dodge, 25);
    }
}
