/*
 * Both tests boot to the menu first. The first asserts the starting player values, then
 * cross-checks the loaded tables against one another and checks the story flows' talks and battle
 * enemies against the dialogues and enemy files. The second drives GameData's change, item, miji
 * and fellow methods with values past their limits and asserts where each one stops.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The player's state that a new game starts from, the tables DataBaseAccess loads, and the rules of GameData.
public class StateTests : GameTest
{
    [Fact]
    public void TheBootGivesANewGameItsStateAndLoadsTheTables()
    {
        BootToMenu();

        var d = Data;
        // All four meters start full. Health must also be above zero, so that "full" cannot hold
        // with a maximum of zero.
        Assert.True(d.Health == d.MaxHealth && d.Hunger == d.MaxHunger && d.Neili == d.MaxNeili && d.Tili == d.MaxTili && d.Health > 0);
        Assert.True(d.Money > 0 && d.CurrentAction > 0);
        Assert.Equal(1, d.CurrentDay);
        // The starting deck is two attack cards followed by two defence cards, in that order.
        Assert.Equal(new[] { CardType.Attack, CardType.Attack, CardType.Defense, CardType.Defense }, d.BaseCards.Select(c => c.cardType));
        Assert.Equal(new[] { Map.安永镇 }, d.UnlockedMap);
        Assert.Contains(WindowType.睡觉, d.UnlockedButtons);
        Assert.DoesNotContain(WindowType.铁匠铺, d.UnlockedButtons);
        Assert.Equal((FlowName.风起安永镇, 0), (d.MainPlotProgress.flowName, d.MainPlotProgress.currentSeg));
        Assert.Empty(d.OwnedItems);

        // Each miji must be the same object in AllItems and through GetCard. Each effect name it
        // gives must be a key of AllMijiEffect; empty names are skipped.
        Assert.All(DataBaseAccess.AllMiji.Values, c =>
        {
            Assert.Same(c, DataBaseAccess.AllItems[c.ID]);
            Assert.Same(c, DataBaseAccess.GetCard(c.ID));
            foreach (string effect in new[] { c.uponPutCardEffect, c.uponActCardEffect }.Where(e => !string.IsNullOrEmpty(e)))
                Assert.True(DataBaseAccess.AllMijiEffect.ContainsKey(effect), c.ID + " names no effect " + effect);
        });
        Assert.All(DataBaseAccess.AllFood.Values, f => Assert.Equal(ItemType.Food, DataBaseAccess.AllItems[f.ID].type));
        Assert.All(DataBaseAccess.AllMedis.Values, m => Assert.Equal(ItemType.Medicine, DataBaseAccess.AllItems[m.ID].type));
        Assert.All(DataBaseAccess.AllSupplySkill.Keys, id => Assert.True(DataBaseAccess.AllItems.ContainsKey(id), id));
        Assert.All(DataBaseAccess.AllFellows, f =>
        {
            Assert.Equal(f.Key, f.Value.npcID);
            // A fellow with no skillClass must get a FellowSkillBase, and any other fellow must
            // get an object of exactly the class it names.
            Assert.Equal(string.IsNullOrEmpty(f.Value.skillClass) ? nameof(FellowSkillBase) : f.Value.skillClass, DataBaseAccess.fellowSkills[f.Key].GetType().Name);
        });

        var flows = StoryFlowSystem.Instance.AllMainStories.Values.Concat(StoryFlowSystem.Instance.AllSideStories.Values);
        foreach (FlowNode node in flows.SelectMany(f => f.nodes))
        {
            // Nodes without plotTalkInfo, and NULL talk ids, are filtered out before the lookup.
            // Every remaining talk must resolve to a dialogue with at least one line and an end
            // text.
            foreach (TalkID talk in new[] { node.plotTalkInfo?.boringTalkID ?? TalkID.NULL, node.plotTalkInfo?.completingTalkID ?? TalkID.NULL }.Where(t => t != TalkID.NULL))
            {
                Dialogue dialogue = DataBaseAccess.GetPlotTalk(talk.ToString());
                Assert.True(dialogue != null && dialogue.dialogueText.Count > 0 && dialogue.endText != null, "talk " + talk);
            }
            // Every battle node's enemy id must map to a file that loads as an EnemyInfo.
            if (node is BattleFlow battle)
                Assert.NotNull(Resources.Load<EnemyInfo>("Enemy/" + EnemyFile(battle.enemyID)));
        }
        // Lists the JSON files in Resources/Enemy on disk and loads each one by its file name. A
        // class name not found in Enemy's assembly yields null, which IsAssignableFrom rejects.
        foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Resources/Enemy"), "*.json"))
        {
            EnemyInfo info = Resources.Load<EnemyInfo>("Enemy/" + Path.GetFileNameWithoutExtension(file));
            Assert.True(typeof(Enemy).IsAssignableFrom(typeof(Enemy).Assembly.GetType(info.enemyClass)), file + " names " + info.enemyClass);
        }
        AssertNoExceptions();
    }

    /// <summary>
    /// Reads EnemyPool's private enemyFileName map by name. An id with no entry throws
    /// KeyNotFoundException.
    /// </summary>
    static string EnemyFile(int id) => Field<System.Collections.Generic.Dictionary<int, string>>(new EnemyPool(), "enemyFileName")[id];

    [Fact]
    public void GameDataKeepsItsRules()
    {
        BootToMenu();
        var d = Data;

        // Each change overshoots its range. Health, neili and money stop at 0, while hunger and
        // tili stop at their maximums.
        d.ChangeHealth(-1000); d.ChangeHunger(1000); d.ChangeNeili(-1000); d.ChangeTili(1000); d.ChangeMoney(-1000);
        Assert.Equal((0, d.MaxHunger, 0, d.MaxTili, 0), (d.Health, d.Hunger, d.Neili, d.Tili, d.Money));
        d.ChangeMaxHunger(-30);
        // Hunger was at its maximum, so lowering the maximum by 30 pulls hunger down with it.
        Assert.Equal(d.MaxHunger, d.Hunger);

        // GetItem with a count of 2 stacks both units on one key. OwnedFood and OwnedMedi list
        // owned items by type.
        Assert.True(d.GetItem("Food1", 2) && d.GetItem("Medi1"));
        Assert.Equal(2, d.OwnedFood.Single(x => x.Key == "Food1").Value);
        Assert.Equal("Medi1", d.OwnedMedi.Single().Key);
        d.RemoveItem("Food1", 1);
        Assert.Equal(1, d.OwnedItems["Food1"]);
        d.RemoveItem("Food1", 1);
        // Removing the last unit deletes the key rather than leaving a zero count.
        Assert.False(d.OwnedItems.ContainsKey("Food1"));
        Assert.Empty(d.OwnedFood);

        Assert.True(d.GetItem("Miji2"));
        // A miji is held at most once. The second GetItem returns false and the count stays at 1.
        Assert.False(d.GetItem("Miji2"));
        Assert.Equal(1, d.OwnedItems["Miji2"]);
        Assert.Equal(new[] { "Miji2" }, d.OwnedMiji);
        d.RemoveItem("Miji2", 1);
        Assert.Empty(d.OwnedMiji);
        d.LearnMiji("Miji3");
        // Once a miji has been learned, it cannot be picked up again.
        Assert.False(d.GetItem("Miji3"));

        // For the ids 1, 1, 2, 3: the first 1 is equipped, the repeated 1 changes nothing, 2 is
        // added, and 3 is refused, so at most two fellows are equipped.
        foreach (int id in new[] { 1, 1, 2, 3 }) d.EquipOrUnequipFellow(id);
        Assert.Equal(new[] { 1, 2 }, d.EquippedFellows);
        d.EquipOrUnequipFellow(1, false);
        // Unequipping 1 frees a place, so 3 now joins after 2.
        d.EquipOrUnequipFellow(3);
        Assert.Equal(new[] { 2, 3 }, d.EquippedFellows);
    }
}
