/*
 * Clears Weak, Poisoned and Blood if present, then restores 20% of max neili and of max tili,
 * truncated, so a max of 55 gives 11. The 0-valued events follow each change, as they do after the
 * direct data changes in the inventory code.
 */
using UnityEngine;

public class Miji26Put : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {
        var gd = GameManager.Instance.GameData;
        if (gd.Stats.stats.ContainsKey(StatType.Weak))
        {
            gd.RemoveStat(StatType.Weak);
        }
        if (gd.Stats.stats.ContainsKey(StatType.Poisoned))
        {
            gd.RemoveStat(StatType.Poisoned);
        }
        if (gd.Stats.stats.ContainsKey(StatType.Blood))
        {
            gd.RemoveStat(StatType.Blood);
        }

        gd.ChangeNeili((int)(gd.MaxNeili * 0.2f));
        EventManager.Instance.OnSendEvent("UseNeliInBattle", 0);
        gd.ChangeTili((int)(gd.MaxTili * 0.2f));
        EventManager.Instance.OnSendEvent("UseTiliInBattle", 0);
    }
}
