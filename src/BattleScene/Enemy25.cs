/// <summary>
/// At each turn over, requests one Shield stack for the enemy.
/// </summary>
public class Enemy_25 : Enemy
{
    public override void TurnOverAction()
    {
        EventManager.Instance.OnSendEvent("EnemyGettingStat",
            new StatArgs(StatType.Shield, 1));
    }
}
