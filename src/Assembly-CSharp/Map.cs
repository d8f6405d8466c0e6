/// <summary>
/// Maps; null_Default is value 0, so an unset Map field reads as it.
/// </summary>
public enum Map
{
    null_Default,
    安永镇,
    汉水,
}
