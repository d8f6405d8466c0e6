/// <summary>
/// Before each hit it heals up to five missing health, showing green text if anything was healed,
/// then takes the hit as usual; at 28 of 30 health the heal is 2.
/// </summary>
public class Enemy_LiZheng : Enemy
{
    public override void TakeDamage(int value)
    {
        var heal = UnityEngine.Mathf.Min(enemyInfo.health - currentHealth, 5);
        if (heal != 0)
        {
            ChangeHealth(heal);
            EventManager.Instance.OnSendEvent("ShowDmgText",
                new DmgTextArgs(UnityEngine.Color.green, heal.ToString(), enemyControl.BloodPoint.position,
                    FacingDir.Null));
        }

        base.TakeDamage(value);
    }
}
