using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The town's training, exploring, smithing and travelling windows, reached as a player does: the map button, the NPC.
public class TownWindowsTests : TownTest
{
    // As GameManager.NextDay does on the days that open a place.
    static void Unlock(WindowType type)
    {
        // Map buttons for 寒潭, 后山 and 铁匠铺 start hidden, so tests raise the event themselves.
        EventManager.Instance.OnSendEvent("UnLockButton", type);
        Assert.True(Find<Transform>("Canvas_Static/BaseScene/" + type).gameObject.activeSelf);
    }

    // The map button, then the location's own NPC.
    void OpenAtNpc(WindowType type)
    {
        Open(type);
        // The NPC is clicked with null event data; one Step lets its panel react.
        Find<EventTriggerScriptable>("Canvas_Vary/LocationNPC/LeftPack/NPCs/N0").OnPointerClick(null);
        Engine.Step();
    }

    static string Warning => WarningMsgManager.Instance.ShowBox.text;

    [Fact]
    public void TrainingAtTheWuGuanRaisesTiliForAnActionPointAndHunger()
    {
        NewGameInTown();
        OpenAtNpc(WindowType.武馆);
        int maxTili = Data.MaxTili, hunger = Data.Hunger;

        Click(W + "WuGuan/RightPanel/ButtonPack/FunctionBtn");
        Run(2f);
        Assert.InRange(Data.MaxTili - maxTili, 1, 3);
        // Each training costs 15 hunger and one of the three action points (3 to 2).
        Assert.Equal(hunger - 15, Data.Hunger);
        Assert.Equal(Data.MaxTili.ToString(), Text(W + "WuGuan/RightPanel/TiliText/Value"));
        Assert.Equal("2", Text("Canvas_Vary/TopMostProperties/ActionBar/Text"));
        Assert.Equal(Data.Tili + "/" + Data.MaxTili, Text("Canvas_Vary/TopMostProperties/GongLiPack/Tili/Value"));

        // Two more trainings spend the last two points.
        for (int i = 0; i < 2; i++) { Click(W + "WuGuan/RightPanel/ButtonPack/FunctionBtn"); Run(2f); }
        maxTili = Data.MaxTili;
        // With no points left the click is refused at once, so no Run is needed and MaxTili stays
        // put.
        Click(W + "WuGuan/RightPanel/ButtonPack/FunctionBtn");
        Assert.Equal(0, Data.CurrentAction);
        Assert.Equal(maxTili, Data.MaxTili);
        Assert.Contains("行动力不足", Warning);
        AssertNoExceptions();
    }

    [Fact]
    public void EachActionPointSpentCountsThePlayersStatusesDown()
    {
        NewGameInTown();
        // Poisoned 2 and Filled 1 before one action point: health goes from 100 to 98, Poisoned
        // counts down to 1, and Filled runs out.
        Data.GetStat(StatType.Poisoned, 2);
        Data.GetStat(StatType.Filled, 1);
        OpenAtNpc(WindowType.武馆);

        Click(W + "WuGuan/RightPanel/ButtonPack/FunctionBtn");
        Run(2f);
        Assert.Equal(98, Data.Health);
        Assert.Equal("Poisoned=1", string.Join(" ", Data.Stats.stats.Select(p => p.Key + "=" + p.Value)));
        Assert.Equal("98/100", Text("Canvas_Vary/TopMostProperties/Health/Value"));
        var icons = Find<Transform>("Canvas_Vary/TopMostProperties/CharacterStatUI").GetComponentsInChildren<Text>().Select(t => t.text);
        Assert.Equal(new[] { "1" }, icons);
        AssertNoExceptions();
    }

    [Fact]
    public void TrainingAtTheHanTanRaisesNeiliAndIsRefusedWhenHungry()
    {
        NewGameInTown();
        Unlock(WindowType.寒潭);
        OpenAtNpc(WindowType.寒潭);
        int maxNeili = Data.MaxNeili, hunger = Data.Hunger;

        Click(W + "HanTan/RightPanel/XiuLianButton");
        Run(2f);
        Assert.InRange(Data.MaxNeili - maxNeili, 1, 3);
        Assert.Equal(hunger - 15, Data.Hunger);
        Assert.Equal(2, Data.CurrentAction);
        Assert.Equal(Data.MaxNeili.ToString(), Text(W + "HanTan/RightPanel/NeiliText/Value"));
        Assert.Equal(Data.Neili + "/" + Data.MaxNeili, Text("Canvas_Vary/TopMostProperties/GongLiPack/Neili/Value"));

        // Leaves hunger at exactly 15, the cost of one training; that is refused and no action
        // point is spent.
        Data.ChangeHunger(-Data.Hunger + 15);
        Click(W + "HanTan/RightPanel/XiuLianButton");
        Assert.Equal(2, Data.CurrentAction);
        Assert.Contains("饱腹值太低", Warning);
        AssertNoExceptions();
    }

    // Explores once with a known roll; returns the reward text and checks the money it names.
    string Explore(string window, WindowType type, int seed)
    {
        OpenAtNpc(type);
        int money = Data.Money;
        // The seed fixes the roll: 59 and 51 give the rewards asserted below, and 1 meets a beast.
        Random.InitState(seed);
        Click(W + window + "/RightPanel/ExploreButton");
        Run(2f);
        string reward = Text(W + window + "/RightPanel/RewardPack/RewardMoney");
        Match m = Regex.Match(reward, @"获得金钱： (\d+)");
        // A reward without a money line is not checked here.
        if (m.Success) Assert.Equal(money + int.Parse(m.Groups[1].Value), Data.Money);
        return reward;
    }

    [Fact]
    public void ExploringTheMiLinAndTheBackMountFindsMoneyFoodMedicineAndMijis()
    {
        NewGameInTown();
        string reward = Explore("Milin", WindowType.密林, 59);
        Assert.Contains("获得食物", reward);
        // The found miji is expected at OwnedMiji[0], so the new game starts with none.
        Assert.Contains("获得秘籍：《" + DataBaseAccess.AllMiji[Data.OwnedMiji[0]].Name + "》", reward);
        Assert.Equal(2, Data.CurrentAction);
        // The money display only catches up after this delay.
        Run(1.5f);
        Assert.Equal(Data.Money.ToString(), Text("Canvas_Vary/TopMostProperties/MoneyPack/Value"));
        Click(W + "Milin/Close");
        Run(1f);

        Unlock(WindowType.后山);
        reward = Explore("BackMount", WindowType.后山, 51);
        Assert.Matches("获得药物： .+ X[12]", reward);
        Assert.Equal(2, Data.OwnedMiji.Count);
        Assert.Equal(1, Data.CurrentAction);
        AssertNoExceptions();
    }

    [Fact]
    public void ABeastMetWhileExploringStartsABattle()
    {
        NewGameInTown();
        string reward = Explore("Milin", WindowType.密林, 1);
        Assert.StartsWith("遭遇到了", reward);
        Assert.True(GM.tempDataBlock.IsMetEnemy);
        // After a beast is met, exploring is blocked until the battle scene loads.
        Assert.False(Find<Button>(W + "Milin/RightPanel/ExploreButton").interactable);

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Battle", 5f));
        Assert.Equal("遭遇到了" + (EnemyName)GM.EnemyIndex, reward);
        AssertNoExceptions();
    }

    [Fact]
    public void TheBlacksmithRaisesABaseCardForMoneyAndAnActionPoint()
    {
        NewGameInTown();
        Unlock(WindowType.铁匠铺);
        OpenAtNpc(WindowType.铁匠铺);
        Click("Canvas_Vary/LocationNPC/RightPack/ButtonPack/FunctionBtn");
        int money = Data.Money, value = Data.BaseCards[0].value;

        Click(W + "BlackSmith/RightPanel/Cards/Card0");
        // The effect appears on the card as soon as it is clicked, before any time passes.
        Assert.NotNull(Find<Button>(W + "BlackSmith/RightPanel/Cards/Card0").GetComponentInChildren<VFXController>());
        Run(2f);
        Assert.InRange(Data.BaseCards[0].value - value, 1, 2);
        // One raise costs 30 money and one action point.
        Assert.Equal(money - 30, Data.Money);
        Assert.Equal(2, Data.CurrentAction);
        Assert.Equal(Data.BaseCards[0].value.ToString(), Find<Button>(W + "BlackSmith/RightPanel/Cards/Card0").GetComponentInChildren<SingleBaseCard>().GetComponentInChildren<Text>().text);
        Run(1.5f);
        Assert.Equal(Data.Money.ToString(), Text("Canvas_Vary/TopMostProperties/MoneyPack/Value"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheBlacksmithAndTheYiZhanRefuseAPlayerShortOfMoney()
    {
        NewGameInTown();
        // Money is 10, below both the smith's 30 and the 20 the trip to 汉水 costs.
        Data.ChangeMoney(10 - Data.Money);
        Data.UnlockMap(Map.汉水);
        Unlock(WindowType.铁匠铺);
        OpenAtNpc(WindowType.铁匠铺);
        Click("Canvas_Vary/LocationNPC/RightPack/ButtonPack/FunctionBtn");
        Click(W + "BlackSmith/RightPanel/Cards/Card0");
        // Refused: the card stays at 5 and all three action points remain.
        Assert.Equal(5, Data.BaseCards[0].value);
        Assert.Equal(3, Data.CurrentAction);
        Assert.Contains("金钱不足", Warning);
        Click(W + "BlackSmith/Close");
        Run(1f);

        OpenAtNpc(WindowType.驿站);
        Click(W + "YiZhan/RightPanel/ButtonContainer/Des1");
        // Choosing Des0 after Des1 leaves SetOut disabled.
        Click(W + "YiZhan/RightPanel/ButtonContainer/Des0");
        Assert.False(Find<Button>(W + "YiZhan/RightPanel/SetOutBtn").interactable);
        Click(W + "YiZhan/RightPanel/ButtonContainer/Des1");
        Click(W + "YiZhan/RightPanel/SetOutBtn");
        Run(2f);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        // Setting out with too little money keeps the player in Main and takes nothing.
        Assert.Equal(10, Data.Money);
        AssertNoExceptions();
    }

    [Fact]
    public void TheYiZhanTakesThePlayerToHanShui()
    {
        NewGameInTown();
        Data.UnlockMap(Map.汉水);
        OpenAtNpc(WindowType.驿站);
        int money = Data.Money;
        // SetOut stays disabled until a destination is chosen.
        Assert.False(Find<Button>(W + "YiZhan/RightPanel/SetOutBtn").interactable);

        Click(W + "YiZhan/RightPanel/ButtonContainer/Des1");
        Click(W + "YiZhan/RightPanel/SetOutBtn");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Main2" && GM.GameMode == GameMode.Normal, 10f));
        Assert.Equal(Map.汉水, Data.CurrentMap);
        Assert.Equal(money - 20, Data.Money);
        // The trip costs 20 money and ends day 1.
        Assert.Equal(2, Data.CurrentDay);
        Assert.Equal("2", Text("Canvas_Vary/TopMostProperties/Time/Value"));
        AssertNoExceptions();
    }
}
