/// <summary>
/// 战斗背包的标签序号 Others为全部补给
/// </summary>
public enum ForItemTag
{
    Others,
    Food,
    Stuff,
}
