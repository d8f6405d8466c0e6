/*
 * Boost value is four times the player's Shield stat (5 Shield gives 20), or 0 when no Shield
 * entry exists.
 */
using UnityEngine;

public class Miji33Put : MijiEffect 
{
    public override int BoostedValue(Enemy enemy)
    {
        GameData data = GameManager.Instance.GameData;
        int shield;

        if (data.Stats.stats.TryGetValue(StatType.Shield, out shield))
            return shield * 4;
        return 0;
    }
}
