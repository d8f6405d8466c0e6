/*
 * After the base effect runs, asks the enemy-stat listener to add 3 Weak stacks, as the hint text
 * describes.
 */
using UnityEngine;

public class Miji11Action : MijiEffect
{
    public override string HintContent => "兰亭剑法： 攻击附加3层<color=#1A9830ff>虚弱</color>\n";
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        base.Excute(enemy, charBloodPos, playerHealthBar);
        EventManager.Instance.OnSendEvent("EnemyGettingStat", new StatArgs(StatType.Weak, 3));
    }
}
