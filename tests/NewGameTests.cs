/*
 * Checks that a new game starts in the 风起安永镇 main flow with the plot talk panel open, and that the
 * talk shows some text after three seconds of play.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NewGameTests : GameTest
{
    [Fact]
    public void StartGameOpensTheTownAndTheFirstPlotTalk()
    {
        StartNewGame();

        Assert.Equal(FlowName.风起安永镇, Data.MainPlotProgress.flowName);
        Assert.True(Find<Transform>("Canvas_Vary/PlotTalk").gameObject.activeSelf);
        Run(3f);
        Assert.False(string.IsNullOrEmpty(Find<Text>("Canvas_Vary/PlotTalk/TalkPanelPack/TalkBox/TalkMask/ContentText").text));
        AssertNoExceptions();
    }
}
