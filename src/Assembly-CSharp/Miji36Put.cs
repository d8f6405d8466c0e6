/*
 * Turns all current strength points into Defense: it deducts args.strPoint through
 * ChangeStrPointInBattle and grants that many Defense stacks, so args must be non-null.
 */
using UnityEngine;

public class Miji36Put : MijiEffect 
{
    public override void Excute(Enemy enemy, Vector2 charBloodPos, HealthBarInBattle playerHealthBar, MijiEffectArgs args = null)
    {
        int strPoint = args.strPoint;

        EventManager.Instance.OnSendEvent("ChangeStrPointInBattle", -strPoint);
        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(StatType.Defense, strPoint));
    }
}
