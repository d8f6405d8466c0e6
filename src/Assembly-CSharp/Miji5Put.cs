/*
 * Sends a Poisoned grant equal to each side's current Poisoned count, first for the player and
 * then for the enemy; a side with no Poisoned entry gets nothing.
 */
using UnityEngine;

public class Miji5Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {

        GameData gameData = GameManager.Instance.GameData;

        int poisonedValue;
        if (gameData.Stats.stats.TryGetValue(StatType.Poisoned, out poisonedValue))
            EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Poisoned, poisonedValue));

        // TryGetValue overwrites poisonedValue, so the player's count never carries over into the
        // enemy check.
        if (enemy.stats.stats.TryGetValue(StatType.Poisoned, out poisonedValue))
            EventManager.Instance.OnSendEvent("EnemyGettingStat", new StatArgs(StatType.Poisoned, poisonedValue));
    }
}
