/// <summary>
/// Game modes; Program waits for StartMenu before reporting the menu ready.
/// </summary>
public enum GameMode
{
    Normal,
    Anim,
    StartMenu,
    Battle,
    Over,
}
