/*
 * Asks the enemy-stat listener to remove the enemy's Strong stat.
 */
using UnityEngine;

public class Miji21Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        EventManager.Instance.OnSendEvent("EnemyRemoveStat", StatType.Strong);
    }
}
