/// <summary>
/// 战斗阶段 NextPace按 (pace+1)%5 循环
/// </summary>
public enum BattlePace
{
    StartTurn = 0,
    BaseCard = 1,
    Miji = 2,
    FightAnim = 3,
    TurnOver = 4,
}
