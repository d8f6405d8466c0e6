/*
 * Turns a hit that is not yet critical into a critical hit worth 1.5 times the damage. The factor
 * is applied only once.
 */
using UnityEngine;

public class Miji15Action : MijiEffect
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar,
        MijiEffectArgs args = null)
    {   
        if(args == null) return;
        DmgStruct ds = args.dmgStruct;
        if (ds == null || ds.isCrit) return;
        ds.isCrit = true;
        // The result is truncated, so 7 damage becomes 10.
        ds.dmg = (int)(ds.dmg * 1.5f);
    }
}
