/*
 * On each attack bonus, drains two Neili from the player, then sends UseNeliInBattle with 0.
 */
using UnityEngine;

public class Enemy_27 : Enemy
{
    public override void OnAttackBonous(int value)
    {
        Singleton<GameManager>.Instance.GameData.ChangeNeili(-2);
        EventManager.Instance.OnSendEvent("UseNeliInBattle", 0);
    }
}
