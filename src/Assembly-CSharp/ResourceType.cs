/// <summary>
/// Resources下的文件夹 见StaticData.resourcePath
/// </summary>
public enum ResourceType
{
    Illustration,
    EnemyInfo,
    BattleBG,
}
