/// <summary>
/// On each attack bonus, gives the player one Weak stack.
/// </summary>
public class Enemy_Egret : Enemy
{
    public override void OnAttackBonous(int dmg)
    {
        EventManager.Instance.OnSendEvent("PlayerGettingStat",
            new StatArgs(StatType.Weak, 1));
    }
}
