/*
 * Spends all current strength points and raises both Neili and Tili by seven per point, so
 * strPoint 3 adds 21 to each.
 */
using UnityEngine;

public class Miji37Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        int strPoint = args.strPoint;

        EventManager.Instance.OnSendEvent("ChangeStrPointInBattle", -strPoint);

        GameData gameData = GameManager.Instance.GameData;

        gameData.ChangeNeili(strPoint * 7);
        // Each value is changed directly on GameData, and the event that follows carries 0 rather
        // than the amount.
        EventManager.Instance.OnSendEvent("UseNeliInBattle", 0); 

        gameData.ChangeTili(strPoint * 7);
        EventManager.Instance.OnSendEvent("UseTiliInBattle", 0);
    }
}
