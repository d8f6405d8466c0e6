/// <summary>
/// At each turn over, requests two Strong stacks for the enemy.
/// </summary>
public class Enemy_Eagle : Enemy
{
    public override void TurnOverAction()
    {
        EventManager.Instance.OnSendEvent("EnemyGettingStat",
            new StatArgs(StatType.Strong, 2));
    }
}
