/*
 * Grants Crit stacks equal to the player's Blood plus Poisoned stacks, for example 3 + 2 = 5. A
 * missing stat counts as 0, and nothing is sent when both are 0.
 */
using UnityEngine;

public class Miji23Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        GameData gd = GameManager.Instance.GameData;
        gd.Stats.stats.TryGetValue(StatType.Blood, out int bloodNum);
        gd.Stats.stats.TryGetValue(StatType.Poisoned, out int poisonedNum);
        if (bloodNum == 0 && poisonedNum == 0) return;
        
        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Crit, bloodNum + poisonedNum));
    }
}
