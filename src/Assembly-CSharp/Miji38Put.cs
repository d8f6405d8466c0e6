/*
 * Only turns on BothAnD, which makes IsBothAND in PlayerCardHolderInBattle call ActivteAtkDefBoth
 * on the target card.
 */
using UnityEngine;

public class Miji38Put : MijiEffect 
{
    public override bool BothAnD
    {
        get
        {
            return true;
        }
    }
}
