/*
 * Starts a new game with a testing datablock on the GameManager and checks that the town opens
 * with no plot talk and every base-scene button showing. It then runs the test flow's dialogue to
 * its end and starts a battle. The battle's enemy, fellows, cards and items are checked against
 * the datablock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The designer's testing helpers: the persistent GameManager's tesingDB and StoryFlowSystem's TestFlow button.
public class TestingHelpersTests : TownTest
{
    [Fact]
    public void TheTestingModeOpensTheTownRunsTheTestFlowAndFightsItsEnemy()
    {
        // The datablock's values come back in the battle checks: enemyIndex 2 with Enemy_Worm,
        // fellow 1 with one fellow slot, "Miji3" and two "Medi1".
        StartNewGame(() => GM.tesingDB = new TestingDatablock { isTesting = true, enemyIndex = 2, fellows = new List<int> { 1 }, takenCards = new List<string> { "Miji3" }, takenItems = new List<ItemIDAndNum> { new ItemIDAndNum("Medi1", 2) } });
        Run(2f);
        Assert.False(PlotTalk.activeSelf);
        var buttons = Find<Transform>("Canvas_Static/BaseScene");
        // Each child is checked on its own, with its name as the failure message.
        for (int i = 0; i < buttons.childCount; i++) Assert.True(buttons.GetChild(i).gameObject.activeSelf, buttons.GetChild(i).name);

        StoryFlowSystem.Instance.TestFlow();
        Assert.True(PlotTalk.activeSelf);
        Run(1f);
        // After one second, the shown text must equal the first line of the "测试对话" plot talk from
        // the database.
        Assert.Equal(DataBaseAccess.GetPlotTalk("测试对话").dialogueText[0].TalkText, Text("Canvas_Vary/PlotTalk/TalkPanelPack/TalkBox/TalkMask/ContentText"));
        Engine.PressKey(KeyCode.P);
        Run(0.6f);
        Assert.False(PlotTalk.activeSelf);
        // No progress for the 测试 flow is expected once the test dialogue has closed.
        Assert.Null(Data.PickProgressFromSide(FlowName.测试));

        // The call passes -1, yet the checks below expect the datablock's enemy. RunUntil waits up
        // to 10 seconds for both the scene name and the game mode.
        GM.StartBattle(-1);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Battle" && GM.GameMode == GameMode.Battle, 10f));
        Assert.IsType<Enemy_Worm>(Shared.enemy);
        Assert.True(Find<Transform>("Canvas/FellowSkills/Fellow0").gameObject.activeSelf);
        Assert.False(Find<Transform>("Canvas/FellowSkills/Fellow1").gameObject.activeSelf);
        Assert.Equal(new[] { 1 }, Data.EquippedFellows);
        Assert.Contains("Miji3", Data.EquippedMiji);
        Assert.Equal(2, Data.OwnedItems["Medi1"]);
        AssertNoExceptions();
    }
}
