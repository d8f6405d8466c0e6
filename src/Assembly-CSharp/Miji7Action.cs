/*
 * Heals the player by half of args.blockDmg, truncated toward zero (blockDmg 15 heals 7), shows
 * that amount as green text at charBloodPos and animates the health bar.
 */
using UnityEngine;

public class Miji7Action : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        int redBloodAmount = (int)(args.blockDmg * 0.5f);

        GameData gameData = GameManager.Instance.GameData;
        gameData.ChangeHealth(redBloodAmount);

        EventManager.Instance.OnSendEvent("ShowDmgText", new DmgTextArgs(Color.green, redBloodAmount.ToString(), charBloodPos, FacingDir.Null));

        // This runs after ChangeHealth, so the bar animates to the already updated Health.
        playerHealthBar.AddHealthAnim(gameData.Health, gameData.MaxHealth);
    }
}
