/// <summary>
/// Target platforms: PC and Android.
/// </summary>
public enum Platform
{
    PC,
    Android,
}
