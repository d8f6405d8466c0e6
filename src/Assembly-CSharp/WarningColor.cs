/// <summary>
/// Message colours for WarningMsgManager.ShowMsg; GameData uses Recipe when a recipe is gained.
/// </summary>
public enum WarningColor
{
    Red,
    Gold,
    Recipe,
    white,
    blue,
}
