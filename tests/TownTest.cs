using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A new game in the town, past the opening plot talk, and the map buttons and windows a player clicks there.
public abstract class TownTest : GameTest
{
    protected const string W = "Canvas_Vary/Windows/";

    // Starts a new game and skips the opening plot talk (P), as a player would.
    protected void NewGameInTown()
    {
        StartNewGame();
        Engine.PressKey(KeyCode.P);
        Assert.True(Engine.RunUntil(() => !Find<Transform>("Canvas_Vary/PlotTalk").gameObject.activeSelf && GM.GameMode == GameMode.Normal));
        Run(1f);
    }

    // The map button, until the window has slid in.
    protected void Open(WindowType type)
    {
        Click("Canvas_Static/BaseScene/" + type);
        Run(1f);
    }

    protected static string Text(string path) => Find<Text>(path).text;
}
