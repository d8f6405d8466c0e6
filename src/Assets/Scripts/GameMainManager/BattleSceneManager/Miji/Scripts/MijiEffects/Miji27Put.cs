/*
 * Asks the player-stat listener to add 1 stack of Shield.
 */
using UnityEngine;

public class Miji27Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("PlayerGettingStat",
            new StatArgs(StatType.Shield, 1));
    }
}
