using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A new game in the town, past the opening plot talk, and the map buttons and windows a player clicks there.
public abstract class TownTest : GameTest
{
    protected const string W = "Canvas_Vary/Windows/";

    protected static GameObject PlotTalk => Find<Transform>("Canvas_Vary/PlotTalk").gameObject;

    // Starts a new game and skips the opening plot talk (P), as a player would; it leaves 顾三刀 in the bar, 30 money and two 干粮.
    protected void NewGameInTown()
    {
        StartNewGame();
        // The opening plot talk has to be showing, or pressing P would skip nothing.
        Assert.True(PlotTalk.activeSelf);
        Engine.PressKey(KeyCode.P);
        // Waits for the talk to close and for Normal mode before the town can be clicked.
        Assert.True(Engine.RunUntil(() => !PlotTalk.activeSelf && GM.GameMode == GameMode.Normal));
        Run(1f);
    }

    // The map button, until the window has slid in.
    protected static void Open(WindowType type)
    {
        Click("Canvas_Static/BaseScene/" + type);
        Run(1f);
    }

    // The map's 睡觉 button; it asks to confirm while action points are left.
    protected static void Sleep(bool confirm = true)
    {
        Click("Canvas_Static/BaseScene/睡觉");
        // The confirm panel must show exactly when confirm is expected, so a call with the wrong
        // flag fails here.
        Assert.Equal(confirm, ConfirmWarningPanel.Instance.gameObject.activeSelf);
        if (confirm) Click("ConfirmPanel/Confirm");
        Run(2f);
    }

    /// <summary>
    /// Text of the UI Text component at a scene path.
    /// </summary>
    protected static string Text(string path) => Find<Text>(path).text;
}
