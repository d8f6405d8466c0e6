public static partial class Scenes
{
    public static void BuildBattle()
    {
    }
}
