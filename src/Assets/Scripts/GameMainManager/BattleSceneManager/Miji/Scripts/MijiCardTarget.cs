/// <summary>
/// 秘籍可以放在哪种牌上
/// </summary>
public enum MijiCardTarget
{
    SelfAtk,
    SelfDef,
    EnemyAtk,
    EnemyDef,
}
