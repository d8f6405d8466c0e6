using UnityEngine;

public class Enemy_Spider : Enemy
{
    public override void OnAttackBonous(int value)
    {
        var dmg = (int)(value * 0.2f);
        if (dmg == 0) return;
        ChangeHealth(dmg);
        EventManager.Instance.OnSendEvent("ShowDmgText",
            new DmgTextArgs(Color.green, dmg.ToString(), enemyControl.BloodPoint.position,
                FacingDir.Null));
    }
}
