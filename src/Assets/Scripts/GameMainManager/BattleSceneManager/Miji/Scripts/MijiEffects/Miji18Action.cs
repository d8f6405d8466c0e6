/*
 * After the base effect runs, asks the enemy-stat listener to add 4 Blood stacks.
 */
using UnityEngine;

public class Miji18Action : MijiEffect
{
    public override string HintContent => "黑漆石： 攻击附加4层<color=red>流血</color>\n";
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        base.Excute(enemy, charBloodPos, playerHealthBar);
        EventManager.Instance.OnSendEvent("EnemyGettingStat", new StatArgs(StatType.Blood, 4));
    }
}
