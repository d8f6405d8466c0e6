/// <summary>
/// 伤害数字飘动的方向 Null为向上
/// </summary>
public enum FacingDir
{
    Left,
    Right,
    Null,
}
