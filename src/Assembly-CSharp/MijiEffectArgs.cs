/*
 * Argument bag for Excute; TryExcuteMijiPutEffect fills only strPoint, so blockDmg is left at 0 on
 * that path.
 */
using UnityEngine;

public class MijiEffectArgs 
{
    public int blockDmg;
    public int strPoint;
    public DmgStruct dmgStruct;
}
