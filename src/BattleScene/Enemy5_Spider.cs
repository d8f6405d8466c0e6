/*
 * On each attack bonus, heals a fifth of the damage, truncated, and shows it as green text.
 */
using UnityEngine;

public class Enemy_Spider : Enemy
{
    public override void OnAttackBonous(int value)
    {
        // 12 damage gives 2.4, truncated to 2; damage below 5 gives 0, and nothing happens.
        var heal = (int)(value * 0.2f);
        if (heal == 0) return;
        ChangeHealth(heal);
        EventManager.Instance.OnSendEvent("ShowDmgText",
            new DmgTextArgs(Color.green, heal.ToString(), enemyControl.BloodPoint.position,
                FacingDir.Null));
    }
}
