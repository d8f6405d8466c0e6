/*
 * Requests as many Shield stacks as the player already has, for example 3 more when holding 3.
 * With no Shield, nothing is sent.
 */
using UnityEngine;

public class Miji30Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        GameData gd = GameManager.Instance.GameData;
        if (gd.Stats.stats.TryGetValue(StatType.Shield, out int shieldStacks))
        {
            EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Shield, shieldStacks));
        }
    }
}
