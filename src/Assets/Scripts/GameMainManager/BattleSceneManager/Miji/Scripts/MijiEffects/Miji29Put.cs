/*
 * Asks the enemy-stat listener to add 2 stacks of Weak.
 */
using UnityEngine;

public class Miji29Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("EnemyGettingStat", new StatArgs(StatType.Weak, 2));
    }
}
