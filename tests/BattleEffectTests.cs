/*
 * Data-driven battle tests. Each case starts a new game and replaces the player's deck with one
 * five-point card. It also gives every loaded EnemyInfo the same one-card deck, then starts a
 * battle with GameManager.StartBattle and moves the pace from base cards to mijis and duels
 * through simulated clicks and drags. Three tables are keyed by enemy id, miji id and fellow id;
 * each entry holds an optional setup, a reader and the expected value, and the xUnit theories
 * enumerate those keys through MemberData. Results are read from Shared and Data or from UI texts
 * found by scene path, and every test ends with AssertNoExceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The enemies' hooks, the mijis' put and action effects, supplies and fellow skills, each in a battle begun by GameManager.StartBattle.
public class BattleEffectTests : GameTest
{
    /// <summary>
    /// Start skips card placement entirely. Duels and NextTurn differ only in how far the test runs
    /// the pace before reading.
    /// </summary>
    enum When { Start, Duels, NextTurn }

    /// <summary>
    /// Looked up again on every access, so it is null until the Battle scene has loaded; Battle
    /// polls it for that reason.
    /// </summary>
    static BattleSceneControl Control => Object.FindObjectOfType<BattleSceneControl>();
    static BattlePace Pace => Shared.currentPace;
    static Enemy Foe => Shared.enemy;
    /// <summary>
    /// Damage taken so far is the EnemyInfo health minus the current health; with a maximum of 70
    /// and 57 left, it reads 13.
    /// </summary>
    static int FoeLost => Foe.enemyInfo.health - Foe.currentHealth;
    /// <summary>
    /// A missing stat reads as 0 rather than throwing, so a case can expect 0 for a stat that was
    /// never gained.
    /// </summary>
    static int Stat(EntityStat s, StatType t) => s.stats.TryGetValue(t, out int n) ? n : 0;
    /// <summary>
    /// Stats are sorted by StatType and each name is joined to its count with no space, giving
    /// strings such as "Strong1 Defense1". An empty stat set gives an empty string, which is why
    /// Miji21 expects "[]".
    /// </summary>
    static string Stats(EntityStat s) => string.Join(" ", s.stats.OrderBy(p => p.Key).Select(p => p.Key + "" + p.Value));
    /// <summary>
    /// Indexes the holder's FilledCards. An empty slot reads null, and the fight cases poll for
    /// that once card 0 has been used.
    /// </summary>
    static SingleBaseCard Mine(int i) => Find<PlayerCardHolderInBattle>("Canvas/PlayerSide/PlayerCardHolder").FilledCards[i];
    static SingleBaseCard Theirs(int i) => Find<EnemyCardHolderInBattle>("Canvas/EnemyCardHolder").FilledCards[i];
    /// <summary>
    /// Returns the first enabled hand slot under CardChoose, or null while none is enabled yet,
    /// which is why callers poll it before dragging.
    /// </summary>
    static EventTriggerScriptable HandSlot() => Find<CardChooseInBattle>("Canvas/CardChoose").GetComponentsInChildren<EventTriggerScriptable>().FirstOrDefault(s => s.enabled);

    // A new game with a deck of `mine` cards, then a battle against enemy `id` (every enemy's deck made of `foeCard`), until the hand is dealt.
    void Battle(int id, BaseCard foeCard, Func<CardType> mine, params int[] fellows)
    {
        // The new game comes first, so the deck, enemy and fellow edits below apply to fresh data.
        StartNewGame();
        // The deck becomes a single card of value 5. `mine` runs after StartNewGame and before the
        // battle, so it can also equip mijis, add items or change stats, as the miji and supply
        // tests do.
        Data.BaseCards.Clear();
        Data.BaseCards.Add(new BaseCard { cardType = mine(), value = 5 });
        // Every EnemyInfo loaded from Resources gets the same one-card deck, so the enemy's deal
        // is known whichever id is fought.
        foreach (EnemyInfo e in Resources.LoadAll<EnemyInfo>("Enemy"))
        {
            e.baseCards = new List<BaseCard> { foeCard };
        }
        // Fellows are equipped before StartBattle, and the fellow tests then press their buttons
        // in the battle.
        foreach (int f in fellows) Data.EquipOrUnequipFellow(f);
        GM.StartBattle(id);
        // Waits up to 10 seconds for the scene control, the spawned enemy and the BaseCard pace;
        // the next 3-second wait is for the hand to be dealt.
        Assert.True(Engine.RunUntil(() => Control != null && Shared.enemy != null && Pace == BattlePace.BaseCard, 10f));
        Assert.True(Engine.RunUntil(() => HandSlot() != null, 3f));
    }

    // Three hand cards let go away from the slots (each goes to the first free slot), then Attack: the Miji pace.
    void PlaceHandAndConfirm()
    {
        // Attack only moves the pace on once all three holder slots are filled; BattleTests shows
        // it is not interactable with one card placed.
        for (int k = 0; k < 3; k++)
        {
            HandSlot().OnPointerDown(null);
            EventManager.Instance.OnSendEvent("DragCardToClosestSlot", OnMouseUI_Battle.dragedCard);
        }
        Click("Canvas/PlayerSide/Attack");
        // The check comes straight after the click with no frames run, so the switch to the Miji
        // pace has to happen inside the click itself.
        Assert.Equal(BattlePace.Miji, Pace);
    }

    // The first miji in hand, once dealt, dragged onto a holder slot.
    void DropMiji(string slot)
    {
        // The miji hand is dealt after the pace changes, so the first enabled slot is awaited
        // again before it is dragged onto the named slot.
        Assert.True(Engine.RunUntil(() => HandSlot() != null, 3f));
        Drag(HandSlot(), Find<EventTriggerScriptable>(slot));
    }

    // Each duel: the player's attack of 1 against the enemy's attack of 10. Read at the start, after the three duels, or at the next turn's start.
    static readonly Dictionary<int, (When when, Func<int> read, int min, int max)> enemyCases = new()
    {
        [1] = (When.NextTurn, () => FoeLost, 13, 13),                              // Baozi hurts itself 10 at turn start
        [2] = (When.Duels, () => Stat(Data.Stats, StatType.Poisoned), 6, 6),       // Worm: +2 poison a hit
        [3] = (When.Duels, () => Stat(Data.Stats, StatType.Weak), 1, 3),           // Gator: 50 % weak a hit
        [4] = (When.Start, () => Stat(Foe.stats, StatType.Dodge), 25, 25),         // Monkey spawns with 25 dodge
        [5] = (When.Duels, () => FoeLost, 0, 0),                                    // Spider heals 2 of each 10 dealt
        [6] = (When.NextTurn, () => Stat(Foe.stats, StatType.Strong), 2, 2),       // Eagle
        [7] = (When.Duels, () => Stat(Foe.stats, StatType.Strong), 6, 6),          // Aps: +2 strong when hit
        [8] = (When.Duels, () => Stat(Data.Stats, StatType.Weak), 3, 3),           // Egret
        [9] = (When.Duels, () => Stat(Data.Stats, StatType.Poisoned), 3, 3),       // TangMenScout poisons when hit
        [10] = (When.NextTurn, () => Data.Health, 65, 65),                         // QuXi: 30 from the duels, 5 at turn start
        [14] = (When.Duels, () => FoeLost, 1, 1),                                   // LiZheng heals up to 5 before each hit
        [16] = (When.Duels, () => Stat(Data.Stats, StatType.Poisoned), 1, 3),      // Bee: 50 % poison a hit
        [17] = (When.Duels, () => Stat(Foe.stats, StatType.Weak), 6, 6),           // YaoXian weakens itself when hit
        [20] = (When.Duels, () => Stat(Data.Stats, StatType.Blood), 3, 3),
        [22] = (When.NextTurn, () => Stat(Data.Stats, StatType.Blood), 2, 2),
        [25] = (When.NextTurn, () => Stat(Foe.stats, StatType.Shield), 1, 1),
        [27] = (When.Duels, () => Data.Neili, 4, 4),                                // −2 neili a hit
        [28] = (When.NextTurn, () => Stat(Foe.stats, StatType.Strong), 1, 3),
    };
    /// <summary>
    /// Turns each key into a one-argument row, so xUnit runs one theory case for every enemy id in
    /// the table.
    /// </summary>
    public static IEnumerable<object[]> Enemies => enemyCases.Keys.Select(k => new object[] { k });

    [Theory, MemberData(nameof(Enemies))]
    public void EachEnemyClassDoesWhatItsHookSays(int id)
    {
        var c = enemyCases[id];
        // The enemy's deck is an attack of 10 and the player's deck is all attacks.
        Battle(id, new BaseCard { cardType = CardType.Attack, value = 10 }, () => CardType.Attack);
        if (c.when != When.Start)
        {
            PlaceHandAndConfirm();
            // The values are overwritten after the cards are placed, which discards any slot
            // bonus. Each duel is then 1 against 10; for Baozi the expected 13 is three hits of 1
            // plus its own 10 at turn start.
            for (int i = 0; i < 3; i++) Mine(i).Value = 1;
            // This second Attack confirms the Miji pace with no miji played and starts the three
            // duels.
            Click("Canvas/PlayerSide/Attack");
            Assert.True(Engine.RunUntil(() => Pace == BattlePace.TurnOver, 10f));
            // NextTurn cases wait longer, until the pace is back at BaseCard, so the turn-start
            // hooks have run.
            if (c.when == When.NextTurn) Assert.True(Engine.RunUntil(() => Pace == BattlePace.BaseCard, 3f));
        }
        int got = c.read();
        // A min below max lets chance-based hooks pass. The message names the enemy's class, so a
        // failing id is easy to identify.
        Assert.True(got >= c.min && got <= c.max, $"enemy {id} ({Foe.GetType().Name}): {got}");
        AssertNoExceptions();
    }

    /// <summary>
    /// Reads the card's Value child Text, so Miji21 can check the number shown as well as the Value
    /// property.
    /// </summary>
    static string Text(SingleBaseCard card) => card.transform.Find("Value").GetComponent<Text>().text;
    static void Ailing()
    {
        // Gives the player one each of Weak, Poisoned, Blood and Strong; Miji6's expected
        // "Strong1" shows the other three being cleared.
        foreach (var t in new[] { StatType.Weak, StatType.Poisoned, StatType.Blood, StatType.Strong }) Data.GetStat(t, 1);
    }

    // Each miji dropped on the first own card (the first enemy card for enemy targets) in the Miji pace. Put effects are read
    // after the drop; action effects (fight) after the first duel, the enemy's card an attack of 20.
    static readonly Dictionary<string, (Action setup, bool fight, Func<string> read, string expected)> mijiCases = new()
    {
        ["Miji2"] = (null, false, () => $"{Data.Health}", "95"),
        ["Miji4"] = (null, false, () => $"{Shared.strPoint}", "3"),
        ["Miji5"] = (() => { Data.GetStat(StatType.Poisoned, 2); Foe.EnemyGetState(StatType.Poisoned, 3); }, false, () => $"{Stats(Data.Stats)}/{Stats(Foe.stats)}", "Poisoned4/Poisoned6"),
        ["Miji6"] = (Ailing, false, () => Stats(Data.Stats), "Strong1"),
        ["Miji9"] = (null, false, () => $"{Shared.strPoint} {Stats(Data.Stats)}", "3 Weak4"),
        ["Miji10"] = (null, false, () => Stats(Data.Stats), "Shield1"),
        ["Miji13"] = (null, false, () => Stats(Data.Stats), "Dodge4"),
        ["Miji16"] = (null, false, () => Stats(Data.Stats), "Defense1"),
        ["Miji17"] = (() => { Data.GetStat(StatType.Dodge, 3); Mine(0).Value = 0; }, false, () => $"{Mine(0).Value}", "7"),
        ["Miji19"] = (Ailing, false, () => Stats(Data.Stats), "Strong1 Defense1"),
        ["Miji20"] = (null, false, () => Stats(Data.Stats), "Crit4"),
        ["Miji21"] = (() => { Foe.EnemyGetState(StatType.Strong, 2); Theirs(0).Value = 2; }, false, () => $"[{Stats(Foe.stats)}] {Theirs(0).Value} {Text(Theirs(0))}", "[] 0 0"),
        ["Miji23"] = (() => { Data.GetStat(StatType.Blood, 2); Data.GetStat(StatType.Poisoned, 3); }, false, () => Stats(Data.Stats), "Poisoned3 Crit5 Blood2"),
        ["Miji25"] = (null, false, () => Stats(Data.Stats), "Strong5"),
        ["Miji26"] = (() => { Ailing(); Data.ChangeTili(-5); }, false, () => $"{Stats(Data.Stats)} {Data.Neili} {Data.Tili}", "Strong1 9 7"),
        ["Miji30"] = (() => Data.GetStat(StatType.Shield, 2), false, () => Stats(Data.Stats), "Shield4"),
        ["Miji31"] = (null, false, () => Stats(Data.Stats), "Strong2 Crit5 Dodge5"),
        ["Miji32"] = (() => { Data.ChangeNeili(-5); Data.ChangeTili(-5); }, false, () => $"{Data.Health} {Data.Neili} {Data.Tili}", "80 10 10"),
        ["Miji33"] = (() => { Data.GetStat(StatType.Shield, 2); Mine(0).Value = 0; }, false, () => $"{Mine(0).Value}", "10"),
        ["Miji34"] = (() => Data.ChangeHealth(-60), false, () => $"{FoeLost}", "15"),
        ["Miji35"] = (() => { Foe.currentHealth = Foe.enemyInfo.health / 2; Mine(0).Value = 0; }, false, () => $"{Mine(0).Value}", "17"),
        ["Miji36"] = (() => EventManager.Instance.OnSendEvent("ChangeStrPointInBattle", 2), false, () => $"{Shared.strPoint} {Stats(Data.Stats)}", "0 Defense3"),
        ["Miji37"] = (() => { Data.ChangeNeili(-10); Data.ChangeTili(-10); }, false, () => $"{Shared.strPoint} {Data.Neili} {Data.Tili}", "0 7 7"),
        ["Miji7"] = (() => { Data.ChangeHealth(-50); Mine(0).Value = 10; }, true, () => $"{Data.Health}", "49"),  // 50 + half of 13 blocked − 7
        ["Miji8"] = (() => { Data.ChangeNeili(-10); Data.ChangeTili(-10); }, true, () => $"{Data.Neili} {Data.Tili}", "10 10"),
        ["Miji11"] = (null, true, () => Stats(Foe.stats), "Weak3"),
        ["Miji15"] = (() => Mine(0).Value = 7, true, () => $"{FoeLost}", "15"),
        ["Miji18"] = (null, true, () => Stats(Foe.stats), "Blood4"),
        ["Miji22"] = (() => { Data.ChangeHealth(-50); Mine(0).Value = 6; }, true, () => $"{Data.Health}", "35"),  // 50 + half of 10 dealt − 20
    };
    /// <summary>
    /// One theory row for each miji id in the table.
    /// </summary>
    public static IEnumerable<object[]> Mijis => mijiCases.Keys.Select(k => new object[] { k });

    [Theory, MemberData(nameof(Mijis))]
    public void EachMijiEffectDoesWhatItsClassSays(string id)
    {
        var c = mijiCases[id];
        bool onFoe = false;
        // Uses enemy 3 with an attack of 20 in every slot. The deck lambda equips the miji and
        // chooses the card type its targets need.
        Battle(3, new BaseCard { cardType = CardType.Attack, value = 20 }, () =>
        {
            Data.EquipMiji(id);
            var targets = DataBaseAccess.GetCard(id).mijiCardTypes;
            // A miji with neither SelfAtk nor SelfDef among its targets goes on the enemy's card.
            // onFoe is set here because the lambda runs inside Battle, before the drop needs it.
            onFoe = !targets.Contains(MijiCardTarget.SelfAtk) && !targets.Contains(MijiCardTarget.SelfDef);
            // A miji that targets only own defences gets a defence deck; every other miji gets an
            // attack deck.
            return targets.Contains(MijiCardTarget.SelfDef) && !targets.Contains(MijiCardTarget.SelfAtk) ? CardType.Defense : CardType.Attack;
        });
        PlaceHandAndConfirm();
        // Setup runs after the cards are placed, so values it writes to Mine(0) or Theirs(0)
        // replace any slot bonus before the miji acts; Miji33 sets 0 and expects 10.
        c.setup?.Invoke();
        DropMiji(onFoe ? "Canvas/EnemyCardHolder/ESlot0" : "Canvas/PlayerSide/PlayerCardHolder/Slot0");
        // Checks that nothing is still held once the miji has been dropped.
        Assert.Null(OnMouseUI_Battle.dragedCard);
        if (c.fight)
        {
            // For action effects, the second Attack starts the duels. Slot 0 reading null marks
            // the first duel as done.
            Click("Canvas/PlayerSide/Attack");
            Assert.True(Engine.RunUntil(() => Mine(0) == null, 3f));
        }
        // Comparing strings lets one case check several values at once; Miji32's "80 10 10" is
        // health, neili and tili.
        Assert.Equal(c.expected, c.read());
        AssertNoExceptions();
    }

    const string Window = "Canvas/InventoryPack/InBattleInventoryWindow";
    /// <summary>
    /// Finds the pack slot whose item has this id, or null once none does, as after the last Medi17
    /// is used.
    /// </summary>
    static ItemInInventory Slot(string item) => Find<Transform>(Window + "/ItemPack").GetComponentsInChildren<ItemInInventory>().FirstOrDefault(i => i.ThisItem?.ID == item);

    void UseItem(string item)
    {
        // The item's frame is clicked first, so an item is chosen when UseItem is pressed.
        Slot(item).transform.Find("ItemFrame").GetComponent<EventTriggerScriptable>().OnPointerClick(null);
        Click(Window + "/UseItem");
    }

    [Fact]
    public void ASupplyUsedInBattleCostsAStrPointAndAppliesItsValuesAndSkill()
    {
        // The setup runs before StartBattle: two Food11, one Medi17, Weak 2, hunger down 50 and
        // health down 75.
        Battle(3, new BaseCard { cardType = CardType.Attack, value = 10 }, () =>
        {
            Data.GetItem("Food11", 2);
            Data.GetItem("Medi17");
            Data.GetStat(StatType.Weak, 2);
            Data.ChangeHunger(-50);
            Data.ChangeHealth(-75);
            return CardType.Attack;
        });
        // No str point is added, so the two uses below spend the 2 the battle starts with
        // (BattleTests reads "2/4").
        Click("Canvas/InventoryPack/InventoryButton");
        UseItem("Food11");   // hunger +10, Couraged 3, Weak removed
        // Food11's count goes from 2 to 1 and str points from 2 to 1. A hunger of 60 after −50 and
        // +10 means hunger began at 100.
        Assert.Equal("Couraged3 60 1 1", $"{Stats(Data.Stats)} {Data.Hunger} {Shared.strPoint} {Data.OwnedItems["Food11"]}");
        UseItem("Medi17");   // 25 + 5, then its skill: +45 at no more than 30 % health
        Assert.Equal("75 0", $"{Data.Health} {Shared.strPoint}");
        // The last Medi17 leaves OwnedItems entirely, and its slot is gone from the pack.
        Assert.False(Data.OwnedItems.ContainsKey("Medi17"));
        Assert.Null(Slot("Medi17"));
        // With 0 str points the use is refused: the count stays at 1 and the warning box shows the
        // shortage text.
        UseItem("Food11");   // no str point left
        Assert.Equal(1, Data.OwnedItems["Food11"]);
        Assert.Contains("策略点不足", WarningMsgManager.Instance.ShowBox.text);
        AssertNoExceptions();
    }

    static EventTriggerScriptable Fellow(int i) => Find<EventTriggerScriptable>("Canvas/FellowSkills/Fellow" + i);
    /// <summary>
    /// Reads CDText only while CDMask is active; a hidden mask reads as "ready", which the Miji40
    /// test expects after the reset.
    /// </summary>
    static string Cooldown(int i) => Find<Transform>($"Canvas/FellowSkills/Fellow{i}/CDMask").gameObject.activeSelf ? Find<Text>($"Canvas/FellowSkills/Fellow{i}/CDMask/CDText").text : "ready";

    // Fellow id → (setup, what the skill does, its cooldown). The enemy is the Gator (70 health).
    static readonly Dictionary<int, (Action setup, Func<string> read, string expected, string cd)> fellowCases = new()
    {
        [1] = (null, () => $"{FoeLost} {Stats(Foe.stats)}", "15 Weak4 Blood4", "4"),     // GuSkill
        [2] = (null, () => $"{FoeLost}", "14", "4"),                                      // HaiSkill: 20 % of 70
        [3] = (null, () => $"{FoeLost} {Stats(Foe.stats)}", "10 Poisoned2", "2"),        // HuaDianZiSkill
        [4] = (() => Data.ChangeHealth(-50), () => $"{Data.Health}", "60", "2"),          // HuaXiangWanSkill: 10 % of 100
        [5] = (() => Foe.EnemyGetState(StatType.Blood, 1), () => $"{FoeLost}", null, "5"), // LianChengSkill: 5 hits of 1..10, +2 on a bleeding enemy
        [7] = (() => Foe.EnemyGetState(StatType.Poisoned, 4), () => $"{FoeLost} {Stats(Foe.stats)}", "10 ", "6"),  // WenSkill: 1+2+3+4, poison gone
    };
    /// <summary>
    /// One theory row for each fellow id in the table.
    /// </summary>
    public static IEnumerable<object[]> Fellows => fellowCases.Keys.Select(k => new object[] { k });

    [Theory, MemberData(nameof(Fellows))]
    public void EachFellowSkillRunsFromItsButtonThenCoolsDown(int id)
    {
        var c = fellowCases[id];
        // Both decks are defences of value 0, so no duel damage mixes with the skill's. The id is
        // passed as the only fellow, so its button is Fellow0.
        Battle(3, new BaseCard { cardType = CardType.Defense, value = 0 }, () => CardType.Defense, id);
        c.setup?.Invoke();
        string expected = c.expected;
        // A null expectation marks a random skill. The generator is seeded with the id and five
        // draws of 1..10 plus 2 are summed; then the same seed is set again so the skill draws the
        // same numbers.
        if (expected == null)
        {
            UnityEngine.Random.InitState(id);
            expected = $"{Enumerable.Range(0, 5).Sum(_ => UnityEngine.Random.Range(1, 11) + 2)}";
            UnityEngine.Random.InitState(id);
        }
        // Run(1.5f) gives any timed hits time to land before the reads.
        Fellow(0).OnPointerClick(null);
        Run(1.5f);
        Assert.Equal(expected, c.read());
        // After one use, the button shows the cooldown from the table and is disabled.
        Assert.Equal(c.cd, Cooldown(0));
        Assert.False(Fellow(0).enabled);
        AssertNoExceptions();
    }

    [Fact]
    public void Miji40ResetsTheFellowSkillsCooldowns()
    {
        // Fellows 4 and 3 both have a cooldown of 2 in the fellow table, which the first check
        // relies on.
        Battle(3, new BaseCard { cardType = CardType.Defense, value = 0 }, () => { Data.EquipMiji("Miji40"); return CardType.Defense; }, 4, 3);
        Fellow(0).OnPointerClick(null);
        Fellow(1).OnPointerClick(null);
        Assert.Equal("2 2", $"{Cooldown(0)} {Cooldown(1)}");
        Assert.False(Fellow(0).enabled || Fellow(1).enabled);
        // Both cooldowns are set before any card is placed; dropping Miji40 on own slot 0 in the
        // Miji pace must bring both back.
        PlaceHandAndConfirm();
        DropMiji("Canvas/PlayerSide/PlayerCardHolder/Slot0");
        // Both must read "ready" and be enabled again, so the reset reaches the mask as well as
        // the button.
        Assert.Equal("ready ready", $"{Cooldown(0)} {Cooldown(1)}");
        Assert.True(Fellow(0).enabled && Fellow(1).enabled);
        AssertNoExceptions();
    }
}
