/// <summary>
/// Card kinds; GameData's starting deck uses Attack and Defense.
/// </summary>
public enum CardType
{
    Attack,
    Defense,
    Miji,
}
