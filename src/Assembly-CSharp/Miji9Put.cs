/*
 * Grants one strength point at the cost of 4 Weak stacks on the player, using two events.
 */
using UnityEngine;

public class Miji9Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("ChangeStrPointInBattle", 1);

        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Weak, 4));
    }
}
