/*
 * On each attack bonus, gives the player one Poisoned stack with a 50% chance, from a roll of 0 to
 * 99 below 50.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Enemy_Bee : Enemy
{
    public override void OnAttackBonous(int value)
    {
        if (Random.Range(0, 100) < 50)
        {
            EventManager.Instance.OnSendEvent("PlayerGettingStat",
                new StatArgs(StatType.Poisoned, 1));
        }
    }
}
