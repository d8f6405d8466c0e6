/*
 * Builds the Battle scene's object tree in code. It makes objects by slash-separated path, adds
 * the components the game scripts look up, and sets their fields through Set with the field's
 * name. Templates for the monster, cards, miji, items, stat icons and VFX are made under an
 * inactive Prefabs root. The Player's Animator gets events on its Attack and Defense clips that
 * call ShowBladeVFX and OnDuel. Every EnemyInfo resource is pointed at the single monster
 * template.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

// The Battle scene's objects, with the player's Attack and Defense clips' animation events.
public static partial class Scenes
{
    /// <summary>
    /// Templates hang under the inactive prefabs root, so they are not active in the scene.
    /// </summary>
    static GameObject BattlePrefab(string name, params Type[] comps) => Child(prefabs, name, comps);

    /// <summary>
    /// Walks the path one name at a time from p and creates any missing child. It then adds each
    /// listed component the final object lacks, so repeated calls on the same path reuse the
    /// object.
    /// </summary>
    static GameObject Child(GameObject p, string path, params Type[] comps)
    {
        GameObject go = p;
        foreach (var n in path.Split('/'))
        {
            var c = go.transform.Find(n);
            // SetParent(…, false) keeps the new child's local position at zero. With true, the
            // Transform stub would store the negated parent position as its local position.
            if (c == null) { c = new GameObject(n).transform; c.SetParent(go.transform, false); }
            go = c.gameObject;
        }
        // The GetComponent check means a path reached by several calls, such as a card template
        // and its Value child, gets each component only once.
        foreach (var t in comps) if (go.GetComponent(t) == null) go.AddComponent(t);
        return go;
    }
    public static void BuildBattle()
    {
        prefabs = new GameObject("Prefabs");
        // The root is deactivated before any template is added under it.
        prefabs.SetActive(false);
        Make("Main Camera", typeof(Camera));
        Make("SpriteManager", typeof(SpriteManager));
        // monster prefab
        var monster = BattlePrefab("MonsterPrefab", typeof(SpriteRenderer), typeof(Animator), typeof(EnemyControl));
        Child(monster, "BloodPoint");
        // Every loaded EnemyInfo spawns from this one template, so any enemy id can be fought in
        // the tests.
        foreach (EnemyInfo enemy in Resources.LoadAll<EnemyInfo>("Enemy"))
        {
            enemy.monsterPrefab = monster;
        }

        var bsc = Add<BattleSceneControl>("BattleScene");
        // BattleSceneControl and EnemyPool share the BattleScene object, and the pool is handed to
        // the control as enemyPool below.
        var pool = Add<EnemyPool>("BattleScene");
        Make("BattleScene/BattleBG", typeof(SpriteRenderer));
        Make("BattleScene/Enemy");
        var player = Make("BattleScene/Player", typeof(Animator), typeof(CharacterControl));
        Make("BattleScene/Player/BladeVFXPoint"); Make("BattleScene/Player/BloodPoint");
        var anim = player.GetComponent<Animator>();
        // The Attack clip calls ShowBladeVFX before OnDuel; the Defense clip calls only OnDuel.
        anim.AddEvent("Attack", 0.3f, "ShowBladeVFX");
        anim.AddEvent("Attack", 0.5f, "OnDuel");
        anim.AddEvent("Defense", 0.5f, "OnDuel");
        // Each bar has the two fill images and the Value text that the tests read as "hp/max" and
        // compare fill amounts on.
        HealthBarInBattle Bar(string path, bool isPlayer)
        {
            var hb = Add<HealthBarInBattle>(path);
            Set(hb, "isPlayer", isPlayer);
            Make(path + "/HealthReadyToFill", typeof(Image)); Make(path + "/HealthFill", typeof(Image)); Make(path + "/Value", typeof(Text));
            return hb;
        }
        var statIcon = BattlePrefab("StatIconPrefab", typeof(Image), typeof(ToolTipSetting), typeof(EventTriggerScriptable));
        Child(statIcon, "Text", typeof(Text));
        // Every StatUI shares the StatIconPrefab template; BattleTests reads the icons as children
        // of PlayerStat and EnemyStat.
        StatUI Stat(string path, bool isPlayer)
        {
            var s = Add<StatUI>(path); Set(s, "isPlayer", isPlayer); Set(s, "statIconPrefab", statIcon); return s;
        }
        Set(bsc, "enemyPool", pool);
        Set(bsc, "playerHealthBar", Bar("BattleScene/PlayerBar/PlayerHealthBar", true));
        Set(bsc, "enemyHealthBar", Bar("BattleScene/EnemyBar/EnemyHealthBar", false));
        Set(bsc, "playerStat", Stat("BattleScene/PlayerStat", true));
        Set(bsc, "enemyStat", Stat("BattleScene/EnemyStat", false));
        Set(bsc, "charView", player.GetComponent<CharacterControl>());
        // Both arrays have two entries, player first and enemy second.
        Set(bsc, "EntityStartTrans", new[] { Make("BattleScene/PlayerStart").transform, Make("BattleScene/EnemyStart").transform });
        Set(bsc, "EntityBattleTrans", new[] { Make("BattleScene/PlayerFight").transform, Make("BattleScene/EnemyFight").transform });

        var ui = Add<BattleSceneUI>("Canvas");
        Make("Canvas/BlackPanel", typeof(Image), typeof(BlackScreenCtrl)); Make("Canvas/BlackPanel/Text", typeof(Text));
        foreach (var p in new[] { "Tili", "Neili", "StrPoint" }) Make($"Canvas/CharInfoPack/{p}/Value", typeof(Text));
        Make("Canvas/CharInfoPack/QuestionMark", typeof(Image), typeof(Button)); Make("Canvas/CharInfoPack/Des");
        var choose = Add<CardChooseInBattle>("Canvas/CardChoose");
        // The hand is built from this EventTriggerScriptable template, and the tests find hand
        // slots by that component.
        Set(choose, "cardSlotPrefab", BattlePrefab("CardSlotPrefab", typeof(EventTriggerScriptable)));
        Make("Canvas/CardChoose/CardStartPos");
        Make("Canvas/CardChoose/MijiDes", typeof(CanvasGroup), typeof(MijiCardDesInBattle)); Make("Canvas/CardChoose/MijiDes/DesContent", typeof(Text));
        var pch = Add<PlayerCardHolderInBattle>("Canvas/PlayerSide/PlayerCardHolder");
        var slots = new EventTriggerScriptable[3]; var texts = new Text[3]; var eslots = new EventTriggerScriptable[3];
        // Each index i makes a player slot, its effect text and an enemy slot, so Slot i and ESlot
        // i meet in duel i.
        for (int i = 0; i < 3; i++)
        {
            slots[i] = Make($"Canvas/PlayerSide/PlayerCardHolder/Slot{i}", typeof(EventTriggerScriptable), typeof(Outline)).GetComponent<EventTriggerScriptable>();
            texts[i] = Make($"Canvas/PlayerSide/PlayerCardHolder/SlotText{i}", typeof(Text)).GetComponent<Text>();
            eslots[i] = Make($"Canvas/EnemyCardHolder/ESlot{i}", typeof(EventTriggerScriptable), typeof(Outline)).GetComponent<EventTriggerScriptable>();
        }
        // buttonImage gets an array of two unset sprites.
        Set(pch, "cardsButton", slots); Set(pch, "slotEffectText", texts); Set(pch, "buttonImage", new Sprite[2]);
        Make("Canvas/PlayerSide/Attack", typeof(Image), typeof(Button));
        var ech = Add<EnemyCardHolderInBattle>("Canvas/EnemyCardHolder"); Set(ech, "cardsHold", eslots);
        var cp = Add<CardPool>("Canvas/CardPool");
        // Each base card template gets a Value text, an Effects container and its own effect
        // template named after it. The Value child is what BattleEffectTests reads as the number
        // shown.
        GameObject BaseCardPrefab(string n)
        {
            var g = BattlePrefab(n, typeof(Image), typeof(SingleBaseCard));
            Set(g.GetComponent<SingleBaseCard>(), "valueText", Child(g, "Value", typeof(Text)).GetComponent<Text>());
            Set(g.GetComponent<SingleBaseCard>(), "effectOnCardPrefab", BattlePrefab(n + "Effect", typeof(Image)));
            Set(g.GetComponent<SingleBaseCard>(), "effectContainer", Child(g, "Effects").transform);
            return g;
        }
        cp.attackCardPrefab = BaseCardPrefab("AttackCard"); cp.defenseCardPrefab = BaseCardPrefab("DefenseCard");
        var mc = BattlePrefab("MijiCard", typeof(Image), typeof(SingleMijiCard)); var smc = mc.GetComponent<SingleMijiCard>();
        Set(smc, "cardImage", Child(mc, "Img", typeof(Image)).GetComponent<Image>()); Set(smc, "des", Child(mc, "Des", typeof(Text)).GetComponent<Text>());
        Set(smc, "skillImg", Child(mc, "Skill", typeof(Image)).GetComponent<Image>()); Set(smc, "cost", Child(mc, "Cost", typeof(Text)).GetComponent<Text>());
        Set(smc, "title", Child(mc, "Title", typeof(Text)).GetComponent<Text>());
        // The points array holds exactly three images, P0 to P2.
        Set(smc, "points", new[] { Child(mc, "P0", typeof(Image)).GetComponent<Image>(), Child(mc, "P1", typeof(Image)).GetComponent<Image>(), Child(mc, "P2", typeof(Image)).GetComponent<Image>() });
        cp.mijiCardPrefab = mc;
        var om = Add<OnMouseUI_Battle>("Canvas/OnMouse");
        var info = Add<EnemyInformation_UI>("Canvas/EnemyInfo");
        Set(info, "UIname", Make("Canvas/EnemyInfo/Name", typeof(Text)).GetComponent<Text>()); Set(info, "des", Make("Canvas/EnemyInfo/Des", typeof(Text)).GetComponent<Text>());
        var tut = Make("Canvas/Tutorial", typeof(CanvasGroup), typeof(TutorialInBattle));
        // The canvas group is set on TutorialInBattle directly; BattleTests checks that
        // Canvas/Tutorial is shown only in the first battle.
        Set(tut.GetComponent<TutorialInBattle>(), "_canvasGroup", tut.GetComponent<CanvasGroup>());
        var sum = Add<BattleSummary>("Canvas/Summary");
        var close = Make("Canvas/Summary/Close", typeof(Image), typeof(Button)).GetComponent<Button>();
        // Close calls BattleSummary.Close and is also its closeButton field; the win test expects
        // it not interactable before the box is opened.
        close.onClick.AddListener(sum.Close);
        Set(sum, "closeButton", close);
        Set(sum, "lostPanel", Make("Canvas/Summary/Lost")); Set(sum, "rewardPanel", Make("Canvas/Summary/Reward"));
        // The reward box needs an EventTriggerScriptable, because the win test opens it with a
        // pointer click.
        Set(sum, "xiangzi", Make("Canvas/Summary/Reward/Box", typeof(Image), typeof(Button), typeof(EventTriggerScriptable)).GetComponent<Button>());
        Set(sum, "rewardMoneyNum", Make("Canvas/Summary/Reward/Money", typeof(Text)).GetComponent<Text>());
        Set(sum, "moneyImage", Make("Canvas/Summary/Reward/MoneyImg", typeof(Image)).GetComponent<Image>());
        Set(sum, "rewardDetailImage", Make("Canvas/Summary/Reward/Detail", typeof(Image)).GetComponent<Image>());
        Set(sum, "BoxStat", new Sprite[2]);
        Set(ui, "enemyCardHolder", ech); Set(ui, "playerCardHolder", pch); Set(ui, "cardChoose", choose); Set(ui, "cardPool", cp);
        Set(ui, "information_UI", info); Set(ui, "onMouseUI_Battle", om); Set(ui, "tutorialInBattle", tut.GetComponent<TutorialInBattle>()); ui.battleSummary = sum;
        Add<InventoryPackInBattle>("Canvas/InventoryPack");
        Make("Canvas/InventoryPack/InventoryButton", typeof(Image), typeof(Button));
        var inv = Add<InventoryWindowInBattle>("Canvas/InventoryPack/InBattleInventoryWindow");
        // Each item slot template has an ItemFrame with its image and background, a count text and
        // a name; BattleEffectTests clicks the ItemFrame to choose an item.
        var item = BattlePrefab("ItemPrefab", typeof(ItemInInventory));
        Child(item, "ItemFrame", typeof(Image), typeof(EventTriggerScriptable)); Child(item, "ItemFrame/ItemImage", typeof(Image)); Child(item, "ItemFrame/BackGroundColor", typeof(Image));
        Child(item, "Numbers", typeof(Text)); Child(item, "ItemName", typeof(Text));
        inv.itemPrefab = item;
        foreach (var b in new[] { "Close", "RightButton", "LeftButton", "UseItem" }) Make($"Canvas/InventoryPack/InBattleInventoryWindow/{b}", typeof(Image), typeof(Button));
        Make("Canvas/InventoryPack/InBattleInventoryWindow/ItemPack");
        Make("Canvas/InventoryPack/InBattleInventoryWindow/ItemDes/Title", typeof(Text)); Make("Canvas/InventoryPack/InBattleInventoryWindow/ItemDes/DesDetail", typeof(Text));
        var tags = Add<TagManagerInInventory>("Canvas/InventoryPack/InBattleInventoryWindow/Tags"); tags.tagSprites = new Sprite[2];
        for (int i = 0; i < 3; i++) Make($"Canvas/InventoryPack/InBattleInventoryWindow/Tags/Tag{i}", typeof(Image), typeof(Button));
        var fs = Add<FellowSkills_Battle>("Canvas/FellowSkills"); Set(fs, "fellowFrams", new Sprite[2]);
        // Two fellow buttons, Fellow0 and Fellow1, each with a CDMask and CDText that the tests
        // read for cooldowns.
        for (int i = 0; i < 2; i++)
        {
            Make($"Canvas/FellowSkills/Fellow{i}", typeof(Image), typeof(EventTriggerScriptable), typeof(ToolTipSetting));
            Make($"Canvas/FellowSkills/Fellow{i}/Mask/Pic", typeof(Image)); Make($"Canvas/FellowSkills/Fellow{i}/CDMask", typeof(Image)); Make($"Canvas/FellowSkills/Fellow{i}/CDMask/CDText", typeof(Text));
        }
        var wm = Make("Canvas/WarningMsg");
        var sb = Make("Canvas/WarningMsg/Box", typeof(Text)).GetComponent<Text>(); var sv = Make("Canvas/WarningMsg/Visual", typeof(Text)).GetComponent<Text>();
        // The object stays inactive while WarningMsgManager is added and given ShowBox and
        // ShowBoxVisual, so both are in place before it becomes active.
        wm.SetActive(false); var w = wm.AddComponent<WarningMsgManager>(); w.ShowBox = sb; w.ShowBoxVisual = sv; wm.SetActive(true);
        Make("DmgTextPool", typeof(DmgTextPool)); Make("DmgTextPool/Text0", typeof(Text));
        var vfx = Add<VFXManager>("VFXManager");
        var blade = BattlePrefab("BladeVFX", typeof(VFXController)); var blood = BattlePrefab("BloodVFX", typeof(VFXController));
        // The array is sized to the VFXName enum and indexed by it; every entry other than Blade
        // and Blood stays null.
        var arr = new GameObject[Enum.GetValues(typeof(VFXName)).Length];
        arr[(int)VFXName.Blade] = blade; arr[(int)VFXName.Blood] = blood; vfx.vfxPrefabs = arr;
        Add<OnScreenHintSprite>("OnScreenHint");
        // Four hint renderers go under OnScreenHint.
        for (int i = 0; i < 4; i++) Make($"OnScreenHint/Hint{i}", typeof(SpriteRenderer));
    }
}
