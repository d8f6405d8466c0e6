/*
 * Asks the player-stat listener to add 4 stacks of Crit.
 */
using UnityEngine;

public class Miji20Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Crit, 4));
    }
}
