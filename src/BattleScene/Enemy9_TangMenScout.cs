/// <summary>
/// After every hit it takes, gives the player one Poisoned stack.
/// </summary>
public class Enemy_TangMenScout : Enemy
{
    public override void TakeDamage(int value)
    {
        base.TakeDamage(value);
        EventManager.Instance.OnSendEvent("PlayerGettingStat",
            new StatArgs(StatType.Poisoned, 1));
    }
}
