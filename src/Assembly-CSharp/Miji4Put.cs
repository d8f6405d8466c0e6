/*
 * Ignores its arguments and grants one strength point through ChangeStrPointInBattle.
 */
using UnityEngine;

public class Miji4Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("ChangeStrPointInBattle", 1);
    }
}
