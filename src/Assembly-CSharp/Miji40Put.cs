/*
 * Ignores all its arguments and only sends ResetFollowSkill with a null payload.
 */
using UnityEngine;

public class Miji40Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("ResetFollowSkill", null);
    }
}
