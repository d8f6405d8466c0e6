/*
 * Adds two points per player Dodge stack, for example 3 stacks give 6, and 0 when there is no
 * Dodge.
 */
using UnityEngine;

public class Miji17Put : MijiEffect
{
    public override int BoostedValue(Enemy enemy)
    {
        GameData gd = GameManager.Instance.GameData;
        if (gd.Stats.stats.TryGetValue(StatType.Dodge, out int stackAmount))
        {
            return stackAmount * 2;
        }

        return 0;
    }
}
