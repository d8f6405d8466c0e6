/*
 * Plays the story through its UI. The helpers start a new game at a chosen flow, segment and day
 * through GM's tempDataBlock, skip talks with P, pick plot NPCs from the location panel's frames
 * and win plot battles by sending an event. Each test then asserts the flow progress, money,
 * items, unlocks, toasts and scene that the story's nodes leave behind. Waiting is done either
 * with Run for fixed times or with Engine.RunUntil up to a timeout, so the steps rely on the talk
 * and scene timings written into the tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The shipped story 风起安永镇 → 密林除害 → 汉水行, its plot talks, side flows and plot NPCs, played from the Start scene.
public class StoryTests : TownTest
{
    const string PT = "Canvas_Vary/PlotTalk", LN = "Canvas_Vary/LocationNPC";

    /// <summary>
    /// Checks that Canvas_Vary exists before reading the panel, because the Battle scene and other
    /// scenes have no Canvas_Vary.
    /// </summary>
    static bool Talking => GameObject.Find("Canvas_Vary") != null && PlotTalk.activeSelf;
    static bool Active(string path) => Find<Transform>(path).gameObject.activeSelf;
    static Text Line => Find<Text>(PT + "/TalkPanelPack/TalkBox/TalkMask/ContentText");
    static string Toasts => WarningMsgManager.Instance.ShowBox.text;
    static FlowProgress Main => Data.MainPlotProgress;

    // New game from the menu, with the story's start set in the persistent GameManager's inspector block.
    void StartAt(FlowName flow, int seg, int day)
    {
        // The callback sets the start values before the new game reads them, so the game opens at
        // that flow's segment on that day.
        StartNewGame(() =>
        {
            GM.tempDataBlock.startingFlowName = flow;
            GM.tempDataBlock.currentMainPlotSeg = seg;
            GM.tempDataBlock.startDay = day;
        });
    }

    // P skips the talk on screen; 0.5 s later it has closed and run its finish action.
    static void EndTalk() { Assert.True(Talking); Engine.PressKey(KeyCode.P); Run(0.6f); }

    /// <summary>
    /// Returns the first active frame among N0 to N2 whose CharName shows the name of the CharName
    /// enum value for the id, or null if none does.
    /// </summary>
    static Transform NPCFrame(int npc) => Enumerable.Range(0, 3).Select(i => Find<Transform>(LN + "/LeftPack/NPCs/N" + i))
        .FirstOrDefault(f => f.gameObject.activeSelf && f.Find("CharName").GetComponent<Text>().text == ((CharName)npc).ToString());

    static void ChatWith(int npc)
    {
        // The click is sent straight to the frame's trigger with no event data. The first task,
        // T0, must then be picked before the chat button can start the talk.
        NPCFrame(npc).GetComponent<EventTriggerScriptable>().OnPointerClick(null);
        Click(LN + "/RightPack/TaskPacK/TaskList/T0");
        Click(LN + "/RightPack/ButtonPack/ChatBtn");
    }

    // The battle won, its reward box opened and the summary closed, until the plot talk after it has begun in the town.
    static void WinThePlotBattle()
    {
        // Ends the battle with true passed as its argument. The rest of the helper waits on the
        // summary screen's box and close button.
        EventManager.Instance.OnSendEvent("EndBattle", true);
        Run(1f);
        Find<EventTriggerScriptable>("Canvas/Summary/Reward/Box").OnPointerClick(null);
        Run(1.5f);
        Click("Canvas/Summary/Close");
        // The test fails if the town scene with its talk has not come back within 10 seconds.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main" && Talking, 10f));
    }

    void PlayTheOpeningAndMeetGu()
    {
        NewGameInTown();
        Open(WindowType.八方酒馆);
        ChatWith(1);
        EndTalk();
    }

    [Fact]
    public void APlotTalkTypesItsLinesWithTheirSpeakersAndRunsItsFinishAction()
    {
        StartNewGame();
        SpriteManager.Instance.Blank = (Sprite)System.Activator.CreateInstance(typeof(Sprite), true);
        var dialog = DataBaseAccess.GetPlotTalk("初到安永镇").dialogueText;
        Image left = Find<Image>(PT + "/TalkPanelPack/LeftImage"), right = Find<Image>(PT + "/TalkPanelPack/RightImage");
        Text leftName = Find<Text>(PT + "/TalkPanelPack/NameHolderLeft/Text"), rightName = Find<Text>(PT + "/TalkPanelPack/NameHolderRight/Text");

        // The first line types in over time: after it starts, only a prefix is shown. A mouse
        // press completes the whole line.
        Assert.True(Engine.RunUntil(() => Line.text.Length > 0, 5f));
        Assert.True(Line.text.Length < dialog[0].TalkText.Length && dialog[0].TalkText.StartsWith(Line.text));
        // The first line has no speaker, so both names are empty and both portraits are hidden.
        Assert.Equal("", leftName.text + rightName.text);
        Assert.False(left.gameObject.activeSelf || right.gameObject.activeSelf);
        Engine.PressMouse(0); Run(0.1f);
        Assert.Equal(dialog[0].TalkText, Line.text);

        // Space moves on to line two, which again shows only a prefix. Its speaker's name and chat
        // figure then go to the left side.
        Engine.PressKey(KeyCode.Space); Run(0.1f);
        Assert.True(dialog[1].TalkText.StartsWith(Line.text) && Line.text.Length < dialog[1].TalkText.Length);
        Assert.Equal(((CharName)dialog[1].HeroID).ToString(), leftName.text);
        Assert.True(left.gameObject.activeSelf);
        Assert.Same(SpriteManager.Instance.GetCharChatFig(dialog[1].HeroID), left.sprite);
        // The first Return completes line two, and the second moves on to line three, whose
        // speaker is on the right.
        Engine.PressKey(KeyCode.Return); Run(0.1f);
        Engine.PressKey(KeyCode.Return); Run(0.1f);
        Assert.True(dialog[2].TalkText.StartsWith(Line.text));
        Assert.Equal(((CharName)dialog[2].HeroID).ToString(), rightName.text);
        Assert.True(right.gameObject.activeSelf);

        // Skipping with P closes the talk. Its finish action then moves the main flow from segment
        // 0 to 1.
        Engine.PressKey(KeyCode.P); Run(1f);
        Assert.False(Talking);
        Assert.Equal(1, Main.currentSeg);
        AssertNoExceptions();
    }

    [Fact]
    public void StoryNodesRunWhenTheirConditionsHoldAndGrantTheirResults()
    {
        NewGameInTown();
        // A new game in town ends with 130 silver and two Food1, and the toasts show both grants.
        Assert.Equal(130, Data.Money);
        Assert.Equal(2, Data.OwnedItems["Food1"]);
        Assert.Contains("获得银两30", Toasts);
        Assert.Contains(DataBaseAccess.AllItems["Food1"].Name + " X2", Toasts);
        Assert.True(Active("Canvas_Static/BaseScene/驿站"));
        Assert.Contains(1, Data.ShownPlotNPCs[WindowType.八方酒馆]);
        Assert.Equal(1, Main.currentSeg);

        Open(WindowType.八方酒馆);
        ChatWith(1);
        EndTalk();
        // The sleep moves the day to 2, and its talk takes 10 silver (130 − 10 = 120) and moves
        // the flow to segment 3.
        Sleep();
        Assert.True(Talking);
        EndTalk();
        Assert.Equal(2, Data.CurrentDay);
        Assert.Equal(120, Data.Money);
        Assert.Contains("失去银两</color>10", Toasts);
        Assert.False(Active("Canvas_Static/BaseScene/密林"));
        Assert.Contains(8, Data.ShownPlotNPCs[WindowType.集市]);
        Assert.Equal(3, Main.currentSeg);
        EndTalk();
        // The next talk starts the 市井传闻 side flow at segment 1.
        Assert.Equal(1, Data.PickProgressFromSide(FlowName.市井传闻).currentSeg);
        AssertNoExceptions();
    }

    [Theory]
    [InlineData(0, FlowName.密林除害_径直进山)]
    [InlineData(1, FlowName.密林除害_武馆求援)]
    public void EachChoiceOfAChoiceNodeLeadsToItsFlow(int choice, FlowName flow)
    {
        // Starts at segment 4 on day 2, whose talk ends in the two-way choice.
        StartAt(FlowName.风起安永镇, 4, 2);
        EndTalk();
        Assert.Equal("如何进山？", Find<Text>(PT + "/ChoosePanelPack/Title").text);
        Assert.True(Active(PT + "/ChoosePanelPack/Choice0") && Active(PT + "/ChoosePanelPack/Choice1"));
        Assert.False(Active(PT + "/ChoosePanelPack/Choice2"));
        Assert.Equal("先去武馆求援", Find<Text>(PT + "/ChoosePanelPack/Choice1/Text").text);

        Click(PT + "/ChoosePanelPack/Choice" + choice);
        Run(0.6f);
        Assert.Equal(flow, Main.flowName);
        Assert.Equal(0, Main.currentSeg);
        // Only the first choice, 径直进山, loads the Battle scene within 3 seconds.
        Assert.Equal(choice == 0, Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Battle", 3f));
        AssertNoExceptions();
    }

    [Fact]
    public void APlotBattleStartsAgainstItsEnemyAndItsResultRunsAfterTheWin()
    {
        // Segment 0 of 径直进山 starts the battle on its own once the game has begun.
        StartAt(FlowName.密林除害_径直进山, 0, 3);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Battle" && GM.GameMode == GameMode.Battle, 10f));
        Run(2f);
        // The enemy index is 1, and its name is shown on screen after two seconds.
        Assert.Equal(1, GM.EnemyIndex);
        Assert.Equal("负伤的豹子", Find<Text>("Canvas/EnemyInfo/Name").text);

        WinThePlotBattle();
        // The expected money is written as the sum 100 + 12 + 30.
        Assert.Equal(100 + 12 + 30, Data.Money);
        Assert.Contains(WindowType.密林, Data.UnlockedButtons);
        Assert.Equal(1, Main.currentSeg);
        EndTalk();
        // The talk after the win grants Miji22.
        Assert.Contains("Miji22", Data.OwnedMiji);
        AssertNoExceptions();
    }

    [Fact]
    public void TheMainStoryChangesToHanShuiAfterAPlainTalkAndOpensTheWayBehindTheBlackPanel()
    {
        StartAt(FlowName.密林除害_径直进山, 1, 3);
        EndTalk();
        Assert.Equal(FlowName.汉水行, Main.flowName);
        Assert.True(Talking);
        // The black panel is up 0.3 seconds after the talk closes and gone one second later. By
        // then 汉水 is unlocked and one Spe3 is held.
        EndTalk(); Run(0.3f);
        Assert.True(Active("Canvas_Vary/BlackPanel"));
        Run(1f);
        Assert.False(Active("Canvas_Vary/BlackPanel"));
        Assert.Contains(Map.汉水, Data.UnlockedMap);
        Assert.Equal(1, Data.OwnedItems["Spe3"]);
        AssertNoExceptions();
    }

    [Fact]
    public void AfterTheBranchsPlotBattleTheNewFlowBeginsOnceTheJourneyGoesOnAndItsEndingReturnsToTheStartScene()
    {
        StartAt(FlowName.密林除害_武馆求援, 1, 3);
        Open(WindowType.密林);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Battle" && GM.GameMode == GameMode.Battle, 10f));
        WinThePlotBattle();
        EndTalk();
        Assert.Equal(FlowName.汉水行, Main.flowName);

        int money = Data.Money;
        // Presses the mouse once for each line of 启程汉水, waiting 1.5 seconds each time, and
        // requires the talk to be on screen before every press.
        for (int i = 0; i < DataBaseAccess.GetPlotTalk("启程汉水").dialogueText.Count; i++)
        {
            Run(1.5f);
            Assert.True(Talking);
            Engine.PressMouse(0);
        }
        Run(2f);
        Assert.False(Talking);
        // Once the talk has closed, money has risen by 20.
        Assert.Equal(money + 20, Data.Money);

        Open(WindowType.驿站);
        // NPC 1000 in the waystation shows the destinations. Des1 followed by the set-out button
        // leaves the Main scene only after the talk that follows.
        NPCFrame(1000).GetComponent<EventTriggerScriptable>().OnPointerClick(null);
        Click("Canvas_Vary/Windows/YiZhan/RightPanel/ButtonContainer/Des1");
        Click("Canvas_Vary/Windows/YiZhan/RightPanel/SetOutBtn");
        Run(1f);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        EndTalk();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main2" && GM.GameMode == GameMode.Normal, 10f));
        // On arrival in Main2 the flow is at segment 2 on day 4, and the Spe3 has been taken.
        Assert.Equal((2, 4), (Main.currentSeg, Data.CurrentDay));
        Assert.False(Data.OwnedItems.ContainsKey("Spe3"));
        Run(2f);

        Open(WindowType.八方酒馆);
        // Opening the bar in Main2 sets the game mode to Over. The black panel then shows 未完待续,
        // and the game goes back to Start within 10 seconds.
        Assert.Equal(GameMode.Over, GM.GameMode);
        Run(1f);
        Assert.Equal("未完待续", Find<Text>("Canvas_Vary/BlackPanel/Text").text);
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Start", 10f));
        AssertNoExceptions();
    }

    [Fact]
    public void SideFlowsRunToTheirEndAndAReadyFlowStartsOnTheThirdBoringDay()
    {
        PlayTheOpeningAndMeetGu();
        // After meeting Gu, the first sleep brings two talks.
        Sleep(); EndTalk(); EndTalk();
        // The next two sleeps bring no talk. The third one starts the ready flow, which empties
        // ReadyFlow and puts NPC 4 in the 药庐.
        Sleep(); Sleep();
        Assert.False(Talking);
        Sleep();
        Assert.True(Talking);
        EndTalk();
        Assert.Empty(Data.ReadyFlow);
        Assert.Contains(4, Data.ShownPlotNPCs[WindowType.药庐]);

        Open(WindowType.驿站);
        Assert.True(Talking);
        EndTalk();
        // The waystation talk pays 15 silver and ends the 市井传闻 side flow, so its progress is null.
        Assert.Equal(120 + 15, Data.Money);
        Assert.Null(Data.PickProgressFromSide(FlowName.市井传闻));

        Open(WindowType.药庐);
        ChatWith(4);
        Run(1f);
        // After one second the first line of 药庐闲谈 is shown in full.
        Assert.Equal(DataBaseAccess.GetPlotTalk("药庐闲谈").dialogueText[0].TalkText, Line.text);
        EndTalk();
        // When the talk ends, the location panel and the Doctor window come back, and 药庐求药 is at
        // segment 1.
        Assert.True(Active(LN) && Active("Canvas_Vary/Windows/Doctor"));
        Assert.Equal(1, Data.PickProgressFromSide(FlowName.药庐求药).currentSeg);
        AssertNoExceptions();
    }

    [Fact]
    public void APlotNPCsTaskRunsFromChatAndTheWindowsComeBack()
    {
        NewGameInTown();
        Open(WindowType.八方酒馆);
        var gu = NPCFrame(1);
        Assert.NotNull(gu);
        gu.GetComponent<EventTriggerScriptable>().OnPointerClick(null);
        // Gu's one task is the main flow, so T1 stays hidden. Chat stays disabled until a task is
        // picked.
        Assert.Equal("风起安永镇", Find<Text>(LN + "/RightPack/TaskPacK/TaskList/T0/Text").text);
        Assert.False(Active(LN + "/RightPack/TaskPacK/TaskList/T1"));
        Assert.False(Find<Button>(LN + "/RightPack/ButtonPack/ChatBtn").interactable);
        Click(LN + "/RightPack/TaskPacK/TaskList/T0");
        Click(LN + "/RightPack/ButtonPack/ChatBtn");
        Assert.True(Talking);
        // While the talk runs, both the location panel and the Bar window are hidden.
        Assert.False(Active(LN) || Active("Canvas_Vary/Windows/Bar"));

        EndTalk();
        Assert.True(Active(LN) && Active("Canvas_Vary/Windows/Bar"));
        // After the talk Gu has left the bar's frames and joined the team, and 药庐求药 is ready.
        Assert.Null(NPCFrame(1));
        Assert.Contains(1, Data.InTeamFellows);
        Assert.Contains(FlowName.药庐求药, Data.ReadyFlow);
        AssertNoExceptions();
    }

    [Fact]
    public void ATriggerConditionChecksTheDayTheIntervalTheNPCTheLocationAndTheItems()
    {
        NewGameInTown();
        var nodes = StoryFlowSystem.Instance.AllMainStories[FlowName.风起安永镇].nodes;
        // Node 2 fails on day 1. On day 2 it holds with 1 as its second argument but not with 2.
        Assert.False(nodes[2].meetTriggerCondition(0));
        Data.CurrentDay = 2;
        Assert.True(nodes[2].meetTriggerCondition(1));
        Assert.False(nodes[2].meetTriggerCondition(2));
        // Node 3 holds only with NPC 8 at the 集市. After one Food1 is removed, leaving one, it
        // fails even there.
        Assert.True(nodes[3].meetTriggerCondition(0, 8, WindowType.集市));
        Assert.False(nodes[3].meetTriggerCondition(0, 1, WindowType.集市));
        Assert.False(nodes[3].meetTriggerCondition(0, 8, WindowType.八方酒馆));
        Data.RemoveItem("Food1", 1);
        Assert.False(nodes[3].meetTriggerCondition(0, 8, WindowType.集市));
    }

    static void Talk(TalkID talk, Action finish = null, List<Action> choices = null) =>
        EventManager.Instance.OnSendEvent("StatPlotTalk", new StartTalkArgs { talkID = talk, finishAct = finish, ChosableFinishAction = choices });

    // A choice without an action of its own ends the talk; talks sent while one is on screen wait, each with its own finish action and choices.
    [Fact]
    public void TalksSentDuringATalkWaitTheirTurnWithTheirOwnFinishActionsAndChoices()
    {
        NewGameInTown();
        var ran = new List<string>();
        Talk(TalkID.进山抉择, choices: new List<Action> { () => ran.Add("进山") });
        EndTalk();
        // The choices list has only one action, so picking Choice1 simply ends the talk and runs
        // nothing.
        Click(PT + "/ChoosePanelPack/Choice1");
        Run(0.6f);
        Assert.False(Talking);
        Assert.Empty(ran);

        var choices = new List<Action> { () => ran.Add("进山"), () => ran.Add("求援") };
        Talk(TalkID.顾三刀闲谈, () => ran.Add("闲谈"));
        Talk(TalkID.进山抉择, choices: choices);
        Talk(TalkID.里正催促, () => ran.Add("催促"));
        // The three talks run in the order they were sent. Ending the first runs only its own
        // finish action.
        EndTalk();
        Assert.Equal(new[] { "闲谈" }, ran);
        EndTalk();
        // Choice1 runs the second action of the queued choice talk. The third talk then ends with
        // its own action.
        Click(PT + "/ChoosePanelPack/Choice1");
        EndTalk();
        Assert.False(Talking);
        Assert.Equal(new[] { "闲谈", "求援", "催促" }, ran);
        // Running the talks leaves the caller's choice list with both its actions still in it.
        Assert.Equal(2, choices.Count);
        AssertNoExceptions();
    }

    [Fact]
    public void ANodeTakingMoreMoneyThanHeldTakesAndToastsWhatWasHeld()
    {
        StartAt(FlowName.风起安永镇, 2, 2);
        // Brings money down to exactly 5 before the node's 10-silver charge runs. The node takes
        // the 5 and toasts that amount.
        Data.ChangeMoney(5 - Data.Money);
        EndTalk();
        Assert.Equal(0, Data.Money);
        Assert.Contains("失去银两</color>5", Toasts);
        AssertNoExceptions();
    }
}
