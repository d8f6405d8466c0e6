/*
 * Adds 10 each to Neili and Tili on GameData and sends the matching battle event with 0 after each
 * change.
 */
using UnityEngine;

public class Miji8Action : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {   
        GameData gameData = GameManager.Instance.GameData;

        gameData.ChangeNeili(10);
        EventManager.Instance.OnSendEvent("UseNeliInBattle", 0);

        gameData.ChangeTili(10);
        EventManager.Instance.OnSendEvent("UseTiliInBattle", 0);
    }
}
