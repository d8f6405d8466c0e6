/*
 * On each attack bonus, gives the player two Poisoned stacks regardless of damage.
 */
using UnityEngine;
using Random = System.Random;

public class Enemy_Worm : Enemy
{
    public override void OnAttackBonous(int value)
    {
        EventManager.Instance.OnSendEvent("PlayerGettingStat",
            new StatArgs(StatType.Poisoned, 2));
    }
}
