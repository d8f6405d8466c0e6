/*
 * Each turn over, requests 1 to 3 Strong stacks for the enemy; the int maximum of Random.Range is
 * exclusive.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy_28 : Enemy
{
    public override void TurnOverAction()
    {
        EventManager.Instance.OnSendEvent("EnemyGettingStat",
            new StatArgs(StatType.Strong, Random.Range(1, 4)));
    }
}
