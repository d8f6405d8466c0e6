/*
 * Each turn over, sends the player two stacks of the Blood status.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy_22 : Enemy
{
    public override void TurnOverAction()
    {
        EventManager.Instance.OnSendEvent("PlayerGettingStat",
            new StatArgs(StatType.Blood, 2));
    }
}
