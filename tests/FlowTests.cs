using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game's flow around a run: saving and loading (in the game and from the menu), settings, sleeping to the next day.
public class FlowTests : TownTest
{
    const string Sys = "Canvas_Vary/Windows/System/Main/";
    const string MenuSlots = "Canvas/SystemPack_StartMenu/Main/MainBg/SavePack/Slot";

    static void ClickTrigger(string path)
    {
        Find<EventTriggerScriptable>(path).OnPointerClick(null);
        Engine.Step();
    }

    static void OpenSystemTab(int tag)
    {
        Click("Canvas_Vary/TopMostProperties/SystemSettings");
        if (tag > 0) ClickTrigger(Sys + "Tags/Tag" + tag);
        Run(1f);
    }

    static string SlotText(string slots, int i) => Find<Text>(slots + i + "/ContentText").text;

    static bool InTown() => SceneManager.GetActiveScene().name == "Main" && GM.GameMode == GameMode.Normal && !BlackScreenCtrl.Instance.gameObject.activeSelf;

    [Fact]
    public void ASaveFromTheSystemWindowIsContinuedFromTheMenuOfTheNextRun()
    {
        NewGameInTown();
        Data.ChangeHealth(-20);
        Data.GetItem("Miji5");
        Data.LearnMiji("Miji6");
        Data.FellowJoinOrQuitTeam(1, true);
        Data.EquipOrUnequipFellow(1);
        OpenSystemTab(0);
        ClickTrigger(Sys + "MainBg/SavePack/Slot2");
        Assert.Contains("第1天", SlotText(Sys + "MainBg/SavePack/Slot", 2));

        NewRun();
        BootToMenu();
        Assert.True(Find<Button>("Canvas/Continue").interactable);
        Click("Canvas/Continue");
        Run(1f);
        Assert.Equal("<color=#fde17fff>安永镇</color> 第1天", SlotText(MenuSlots, 2));
        Assert.Equal("未记录", SlotText(MenuSlots, 1));
        Assert.False(Find<EventTriggerScriptable>(MenuSlots + "1").enabled);
        ClickTrigger(MenuSlots + "2");
        Assert.True(Engine.RunUntil(InTown));

        var d = Data;
        Assert.Equal((80, 130, 1), (d.Health, d.Money, d.CurrentDay));
        Assert.Equal(2, d.OwnedItems["Food1"]);
        Assert.Equal(new[] { "Miji5" }, d.OwnedMiji);
        Assert.Equal(new[] { "Miji6" }, d.LearnedMiji);
        Assert.Equal(new[] { 1 }, d.InTeamFellows);
        Assert.Equal(new[] { 1 }, d.EquippedFellows);
        Assert.Equal((FlowName.风起安永镇, 1), (d.MainPlotProgress.flowName, d.MainPlotProgress.currentSeg));
        Assert.True(Find<Transform>("Canvas_Static/BaseScene/驿站").gameObject.activeSelf);
        Assert.Equal(new[] { 1 }, d.ShownPlotNPCs[WindowType.八方酒馆]);
        Assert.Contains(FlowName.风起安永镇, GM.nPCsManager.npcDic[1].RelatedPlots[WindowType.八方酒馆]);
        Assert.False(PlotTalk.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void TheLoadTabReadsASlotBackAndTheWindowShowsTheLatestSaves()
    {
        NewGameInTown();
        OpenSystemTab(0);
        ClickTrigger(Sys + "MainBg/SavePack/Slot1");
        Click("Canvas_Vary/Windows/System/Close");
        Data.ChangeMoney(-100);
        Sleep();

        OpenSystemTab(0);
        Assert.Contains("第2天", SlotText(Sys + "MainBg/SavePack/Slot", 0));
        ClickTrigger(Sys + "Tags/Tag1");
        Run(1f);
        ClickTrigger(Sys + "MainBg/SavePack/Slot1");
        Assert.True(Engine.RunUntil(() => InTown() && Data.CurrentDay == 1));
        Assert.Equal(130, Data.Money);
        Assert.Equal(Map.安永镇, Data.CurrentMap);
        AssertNoExceptions();
    }

    [Fact]
    public void TheSettingsTabSetsTheVolumesAndTheNextRunKeepsThem()
    {
        StartNewGame();
        OpenSystemTab(2);
        Find<Slider>(Sys + "MainBg/SettingPack/Music/Slider").value = 0.3f;
        Find<Slider>(Sys + "MainBg/SettingPack/Effect/Slider").value = 0.2f;
        Assert.Equal((0.3f, 0.2f), (Sound.Instance.MusicVolume, Sound.Instance.SFXVolume));

        NewRun();
        BootToMenu();
        Assert.Equal((0.3f, 0.2f), (Sound.Instance.MusicVolume, Sound.Instance.SFXVolume));
        AssertNoExceptions();
    }

    static bool Shown(WindowType t) => Find<Transform>("Canvas_Static/BaseScene/" + t).gameObject.activeSelf;

    [Fact]
    public void SleepingGoesToTheNextDay()
    {
        NewGameInTown();
        var d = Data;
        d.ChangeTili(-5); d.ChangeNeili(-5); d.ChangeHealth(-50);
        GM.tempDataBlock.IsMetEnemy = true;

        Sleep();
        Assert.Equal((8, 8, 65, 70, 2), (d.Tili, d.Neili, d.Health, d.Hunger, d.CurrentDay));
        Assert.False(GM.tempDataBlock.IsMetEnemy);
        Assert.Equal(2, GM.GetSavedData(0).currentDay);
        Assert.Equal("2", Find<Text>("Canvas_Vary/TopMostProperties/Time/Value").text);
        Assert.False(Shown(WindowType.铁匠铺));

        while (d.CurrentAction > 0) d.UseActionPoint();
        EventManager.Instance.OnSendEvent("OnUpdateActionValue");
        d.ChangeHunger(-1000);
        Sleep(false);
        Assert.Equal((50, 3), (d.Health, d.CurrentDay));
        Assert.Equal("3", Find<Text>("Canvas_Vary/TopMostProperties/ActionBar/Text").text);
        Assert.True(Shown(WindowType.铁匠铺) && !Shown(WindowType.后山));

        d.CurrentDay = 4;
        Sleep();
        Assert.True(Shown(WindowType.后山) && !Shown(WindowType.寒潭));

        d.CurrentDay = 6;
        Sleep();
        Assert.True(Shown(WindowType.寒潭));
        AssertNoExceptions();
    }

    [Fact]
    public void ANewGameAfterALostPlotBattleStartsClean()
    {
        NewGameInTown();
        var fight = new FlowProgress(FlowName.密林除害_径直进山, 0, 1);
        StoryFlowSystem.Instance.AllMainStories[fight.flowName].nodes[0].RunNode(fight, () => fight.currentSeg++);
        BootToMenu();
        Click("Canvas/StartGame");
        Assert.True(Engine.RunUntil(InTown));
        Assert.Equal((100, 0), (Data.Money, fight.currentSeg));
        Assert.DoesNotContain(GM.nPCsManager.npcDic.Values, n => n.RelatedPlots.Count > 0);
        AssertNoExceptions();
    }
}
