/*
 * Heals the player by half of this hit's damage, truncated, for example 15 damage heals 7. It then
 * shows green floating text and plays the health-bar heal animation.
 */
using UnityEngine;

public class Miji22Action : MijiEffect
{
    public override string HintContent => "血刀诀： 本次攻击将20%的有效伤害，转化为自己的<color=red>气血</color>\n";
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        if (args == null) return;
        DmgStruct ds = args.dmgStruct;
        // A dodged or shielded hit heals nothing and also skips the base effect.
        if (ds.isDodge || ds.isShielded)
            return;
        base.Excute(enemy, charBloodPos, playerHealthBar);
        var gd = GameManager.Instance.GameData;
        var amount = (int)(ds.dmg * 0.5f);
        gd.Health += amount;
        EventManager.Instance.OnSendEvent("ShowDmgText", 
            new DmgTextArgs(Color.green, amount.ToString(),charBloodPos, FacingDir.Null));
        playerHealthBar.AddHealthAnim(gd.Health, gd.MaxHealth);
    }
}
