/*
 * On each attack bonus, gives the player one Blood stack whatever the damage value.
 */
using UnityEngine;

public class Enemy_20LianHuanWaiWei : Enemy
{
    public override void OnAttackBonous(int value)
    {
        EventManager.Instance.OnSendEvent("PlayerGettingStat",
            new StatArgs(StatType.Blood, 1));
    }
}
