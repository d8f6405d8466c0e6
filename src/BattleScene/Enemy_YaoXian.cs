/// <summary>
/// After every hit it takes, requests two Weak stacks for itself.
/// </summary>
public class Enemy_YaoXian : Enemy
{
    public override void TakeDamage(int value)
    {
        base.TakeDamage(value);
        EventManager.Instance.OnSendEvent("EnemyGettingStat",
            new StatArgs(StatType.Weak, 2));
    }
}
