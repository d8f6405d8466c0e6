/*
 * After the base effect, the player loses a fixed 5 health, shown as red text and animated on the
 * bar. If health drops to 0 or below, the battle ends as a loss.
 */
using UnityEngine;

public class Miji2Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        base.Excute(enemy, charBloodPos, playerHealthBar);
        var gd = GameManager.Instance.GameData;
        gd.ChangeHealth(-5);
        EventManager.Instance.OnSendEvent("ShowDmgText", 
            new DmgTextArgs(Color.red, 5.ToString(),charBloodPos, FacingDir.Left));
        playerHealthBar.ReduceHealthAnim(gd.Health, gd.MaxHealth);
        if (gd.Health <= 0)
        {
            EventManager.Instance.OnSendEvent("EndBattle", false);
        }
    }
}
