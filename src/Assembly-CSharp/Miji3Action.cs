/*
 * Logs through the base Excute, then gives the enemy 5 Poisoned stacks; HintContent returns a
 * fixed rich-text line with a color tag and a trailing newline.
 */
using UnityEngine;

public class Miji3Action : MijiEffect 
{
    public override string HintContent
    {
        get
        {
            return "商毒掌： 攻击附加5层<color = #7A51A2ff>中毒</color>\n";
        }
    }

    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        base.Excute(enemy, charBloodPos, playerHealthBar);

        EventManager.Instance.OnSendEvent("EnemyGettingStat", new StatArgs(StatType.Poisoned, 5));
    }
}
