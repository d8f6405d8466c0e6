/*
 * Cleanses the player of Weak, Poisoned and Blood; each RemoveStat call runs only when GameData's
 * stat table holds that key, so missing stats are skipped.
 */
using UnityEngine;

public class Miji6Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        GameData gameData = GameManager.Instance.GameData;

        if (gameData.Stats.stats.ContainsKey(StatType.Weak))
            gameData.RemoveStat(StatType.Weak);

        if (gameData.Stats.stats.ContainsKey(StatType.Poisoned))
            gameData.RemoveStat(StatType.Poisoned);

        if (gameData.Stats.stats.ContainsKey(StatType.Blood))
            gameData.RemoveStat(StatType.Blood);
    }
}
