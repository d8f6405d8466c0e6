/*
 * Sends three separate player-stat requests in one go: Strong 2, Crit 5 and Dodge 5.
 */
using UnityEngine;

public class Miji31Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Strong, 2));
        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Crit, 5));
        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Dodge, 5));
    }
}
