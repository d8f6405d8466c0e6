/*
 * Costs up to 20% of max health, then adds the full maximum to neili and tili.
 */
using UnityEngine;

public class Miji32Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        GameData gd = GameManager.Instance.GameData;
        //以下是处理损血逻辑
        var amount = Mathf.Min(gd.Health - 1, (int)(gd.MaxHealth * 0.2f));
        // The loss is capped at health − 1, so this effect never drops the player below 1 health.
        // Example: 10 health and 100 max gives min(9, 20) = 9, leaving 1. At 1 health the amount
        // is 0 and no loss or animation happens.
        if (amount > 0)
        {
            gd.ChangeHealth(-amount);
            EventManager.Instance.OnSendEvent("ShowDmgText",
                new DmgTextArgs(Color.red, amount.ToString(), charBloodPos, FacingDir.Left));
            playerHealthBar.ReduceHealthAnim(gd.Health, gd.MaxHealth);
        }

        //充能开始
        gd.ChangeNeili(gd.MaxNeili);
        EventManager.Instance.OnSendEvent("UseNeliInBattle", 0);
        gd.ChangeTili(gd.MaxTili);
        EventManager.Instance.OnSendEvent("UseTiliInBattle", 0);
    }
}
