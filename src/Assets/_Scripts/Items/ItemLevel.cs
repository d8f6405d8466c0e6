/// <summary>
/// 物品品级 秘籍图片按 (int)itemLevel-1 取
/// </summary>
public enum ItemLevel
{
    Trivial = 0,
    /// <summary>
    /// Under the image rule above, green takes index 0.
    /// </summary>
    green = 1,
    blue = 2,
    purple = 3,
}
