/// <summary>
/// Operation modes of the battle UI.
/// </summary>
public enum OperMode
{
    Normal,
    DragingCard,    //正在拖动基础牌或秘籍
    Fellow,
}
