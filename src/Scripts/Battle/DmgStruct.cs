/// <summary>
/// 一次攻击的结算结果
/// </summary>
public class DmgStruct
{
    public int dmg;

    /// <summary>
    /// Dodge and shield are only rolled when dmg is above zero.
    /// </summary>
    public bool isDodge;

    public bool isShielded;

    public bool isCrit;
}
