/// <summary>
/// Takes damage normally, then requests two Strong stacks for itself on every hit, even a zero one.
/// </summary>
public class Enemy_Aps : Enemy
{
    public override void TakeDamage(int value)
    {
        base.TakeDamage(value);
        EventManager.Instance.OnSendEvent("EnemyGettingStat",
            new StatArgs(StatType.Strong, 2));
    }
}
