/// <summary>
/// Deals five damage to the player at each turn-over action.
/// </summary>
public class Enemy_QuXi : Enemy
{
    public override void TurnOverAction()
    {
        EnemyDealDamage(5);
    }
}
