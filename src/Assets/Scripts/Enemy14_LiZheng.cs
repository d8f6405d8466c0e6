public class Enemy_LiZheng : Enemy
{
    public override void TakeDamage(int value)
    {
        var left = UnityEngine.Mathf.Min(enemyInfo.health - currentHealth, 5);
        if (left != 0)
        {
            ChangeHealth(left);
            EventManager.Instance.OnSendEvent("ShowDmgText",
                new DmgTextArgs(UnityEngine.Color.green, left.ToString(), enemyControl.BloodPoint.position,
                    FacingDir.Null));
        }

        base.TakeDamage(value);
    }
}
