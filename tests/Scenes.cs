/*
 * Builds in code the Main scene's object tree that the game's components find by path. BuildMain
 * lays out the root helpers first, then the Canvas_Vary talk panel, top bar, windows and location
 * panel, and then the Canvas_Static buttons. Within each group it creates every child path first
 * and adds the owning component afterwards. It then fills that component's fields, either by
 * direct assignment or through Set with the field's name. Template objects sit under one inactive
 * Prefabs root and are handed to the components that clone them. The small helpers wrap Make for
 * the usual button, text and image shapes and create bare Sprite objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

// The scenes' objects as Unity would load them (engine scenes are not written): what the game's code looks up by name,
// with the inspector's values.
public static partial class Scenes
{
    /// <summary>
    /// Root of every template made through Prefab. It is set inactive in BuildMain, so the
    /// templates under it stay inactive in the hierarchy and their components do not start running
    /// there.
    /// </summary>
    static GameObject prefabs;
    /// <summary>
    /// Puts the object under the Prefabs root by prefixing its path, so "StatIcon" becomes
    /// "Prefabs/StatIcon".
    /// </summary>
    static GameObject Prefab(string name, params Type[] c) { return Make("Prefabs/" + name, c); }
    /// <summary>
    /// A button always gets an Image alongside it, matching the shape Unity's UI button uses.
    /// </summary>
    static Button Btn(string p) => Make(p, typeof(Image), typeof(Button)).GetComponent<Button>();
    static Text Txt(string p) => Make(p, typeof(Text)).GetComponent<Text>();
    static Image Img(string p) => Make(p, typeof(Image)).GetComponent<Image>();
    /// <summary>
    /// Sprite has no public constructor, so the true argument lets Activator call the non-public
    /// one. Each call gives a separate Sprite object, which lets assertions tell sprites apart with
    /// Assert.Same.
    /// </summary>
    static Sprite Spr() => (Sprite)Activator.CreateInstance(typeof(Sprite), true);
    /// <summary>
    /// Returns n distinct sprites, or an empty array when n is 0. The callers ask for 2 or 3 to
    /// fill two-state and three-state sprite fields.
    /// </summary>
    static Sprite[] Sprs(int n) { var a = new Sprite[n]; for (int i = 0; i < n; i++) a[i] = Spr(); return a; }

    public static void BuildMain()
    {
        // Must run before any Prefab call, so that every template is created under an already
        // inactive parent.
        prefabs = new GameObject("Prefabs"); prefabs.SetActive(false);
        // root helpers
        var lm = new GameObject("LocationManager");
        // One entry per location window, ten in all. Each entry's name is the enum member's text,
        // and its description is "des of " plus that text, e.g. "des of 集市".
        var raw = new List<LocationInfo>();
        foreach (WindowType t in new[] { WindowType.八方酒馆, WindowType.药庐, WindowType.集市, WindowType.武馆, WindowType.寒潭, WindowType.密林, WindowType.后山, WindowType.铁匠铺, WindowType.驿站, WindowType.渡口 })
            raw.Add(new LocationInfo { windowType = t, locationName = t.ToString(), des = "des of " + t, btnText = "功能" });
        // locationRawData is filled by field name through Set rather than by assignment.
        Set(lm.AddComponent<LocationManager>(), "locationRawData", raw);
        // The toast manager's two text targets are created here and assigned directly. Story tests
        // later read ShowBox.text to check the messages the nodes show.
        var w = Make("WarningMsg", typeof(WarningMsgManager)).GetComponent<WarningMsgManager>(); w.ShowBox = Txt("WarningMsg/Box"); w.ShowBoxVisual = Txt("WarningMsg/Visual");
        // The confirm panel's content text and its two buttons exist before ConfirmWarningPanel is
        // added to their parent.
        Txt("ConfirmPanel/Content"); Btn("ConfirmPanel/Confirm"); Btn("ConfirmPanel/Cancel"); Make("ConfirmPanel", typeof(ConfirmWarningPanel));
        Make("SpriteManager", typeof(SpriteManager));
        var flare = Prefab("Flare", typeof(VFXController));
        // All three VFX slots point at the same Flare template.
        Make("VFX", typeof(VFXManager)).GetComponent<VFXManager>().vfxPrefabs = new[] { flare, flare, flare };

        // Canvas_Vary
        string pt = "Canvas_Vary/PlotTalk";
        // The CanvasGroup is added before the panel's children. DialogView and PlotTalk are added
        // to the same path only after every child below exists.
        Make(pt, typeof(CanvasGroup));
        Txt(pt + "/TalkPanelPack/NameHolderLeft/Text"); Txt(pt + "/TalkPanelPack/NameHolderRight/Text");
        Txt(pt + "/TalkPanelPack/TalkBox/TalkMask/ContentText"); Img(pt + "/TalkPanelPack/LeftImage"); Img(pt + "/TalkPanelPack/RightImage");
        Make(pt + "/TalkPanelPack", typeof(DialogPanelPack));
        Txt(pt + "/ChoosePanelPack/Title");
        // Three choice buttons, Choice0 to Choice2, each with a Text child. A choice node with two
        // options leaves Choice2 inactive, as StoryTests checks.
        for (int i = 0; i < 3; i++) { Btn(pt + "/ChoosePanelPack/Choice" + i); Txt(pt + "/ChoosePanelPack/Choice" + i + "/Text"); }
        Make(pt, typeof(DialogView), typeof(PlotTalk));

        string tm = "Canvas_Vary/TopMostProperties";
        Img(tm + "/Health/BarBG/BarFill"); Img(tm + "/Hunger/BarBG/BarFill"); Txt(tm + "/Health/Value"); Txt(tm + "/Hunger/Value");
        // The action counter's text starts as "0" rather than empty.
        Txt(tm + "/GongLiPack/Neili/Value"); Txt(tm + "/GongLiPack/Tili/Value"); Txt(tm + "/Time/Value"); Txt(tm + "/ActionBar/Text").text = "0";
        Txt(tm + "/MoneyPack/Value"); Btn(tm + "/SystemSettings");
        // The StatIcon template carries Image, EventTriggerScriptable and ToolTipSetting plus a
        // Text child; StatUI receives it as the icon to clone.
        var icon = Prefab("StatIcon", typeof(Image), typeof(EventTriggerScriptable), typeof(ToolTipSetting)); Txt("Prefabs/StatIcon/Text");
        // isPlayer is set to true, so this StatUI stands for the player's stats.
        var stat = Make(tm + "/CharacterStatUI", typeof(StatUI)).GetComponent<StatUI>(); Set(stat, "isPlayer", true); Set(stat, "statIconPrefab", icon);
        // TopMostPropertyPanel is added after all the bars, values and the StatUI below it exist.
        Make(tm, typeof(TopMostPropertyPanel));
        // The black panel's Text child is made first. The ending test reads that text on this
        // path.
        Txt("Canvas_Vary/BlackPanel/Text"); Make("Canvas_Vary/BlackPanel", typeof(Image), typeof(BlackScreenCtrl));

        // item prefabs
        var marketItem = Prefab("MarketItem"); Txt("Prefabs/MarketItem/DesPack/Name"); Txt("Prefabs/MarketItem/DesPack/Money");
        // MarketItem's frame has an Image and a click trigger, with item image and level
        // background children. ItemInMarket is added only after these exist.
        Make("Prefabs/MarketItem/ItemFrame", typeof(Image), typeof(EventTriggerScriptable)); Img("Prefabs/MarketItem/ItemFrame/ItemImage"); Img("Prefabs/MarketItem/ItemFrame/LevelBG");
        marketItem.AddComponent<ItemInMarket>();
        // InvItem serves as the template for both the inventory window and the seller window.
        var invItem = Prefab("InvItem"); Make("Prefabs/InvItem/ItemFrame", typeof(Image), typeof(EventTriggerScriptable)); Img("Prefabs/InvItem/ItemFrame/ItemImage");
        Img("Prefabs/InvItem/ItemFrame/BackGroundColor"); Txt("Prefabs/InvItem/Numbers"); Txt("Prefabs/InvItem/ItemName"); invItem.AddComponent<ItemInInventory>();

        // Every window path below starts with this prefix, e.g. "Canvas_Vary/Windows/Market".
        string W = "Canvas_Vary/Windows/";
        // shops
        void Shop<T>(string n, WindowType t, bool sell) where T : ShopWindowBase
        {
            Btn(W + n + "/Close"); Make(W + n + "/FullPack/ItemPack"); Txt(W + n + "/FullPack/DesPack/Text"); Btn(W + n + "/FullPack/BuyButton");
            if (sell) Btn(W + n + "/FullPack/SellButton");
            var s = Make(W + n, typeof(T)).GetComponent<T>(); s.itemPrefab = marketItem; s.thisWindowType = t; s.locationType = WindowBase.LocationWindowConnectionType.FullPack;
        }
        // The market has no sell button; the bar and the doctor's shop have one.
        Shop<MarketWindow>("Market", WindowType.集市, false); Shop<BarWindow>("Bar", WindowType.八方酒馆, true); Shop<DoctorWindow>("Doctor", WindowType.药庐, true);
        // right-pack windows
        void Progress(string n) { Img(W + n + "/RightPanel/ProgressPack/ProgressFill"); Txt(W + n + "/RightPanel/ProgressPack/ProgressDes"); Txt(W + n + "/RightPanel/ActionText/Value"); Btn(W + n + "/Close"); }
        Progress("WuGuan"); Btn(W + "WuGuan/RightPanel/ButtonPack/FunctionBtn"); Txt(W + "WuGuan/RightPanel/HungerText/Value"); Txt(W + "WuGuan/RightPanel/TiliText/Value");
        // 武馆 connects to its location as a RightPack window, like the other windows built with
        // Progress.
        var wg = Make(W + "WuGuan", typeof(WuGuanWindow)).GetComponent<WuGuanWindow>(); wg.thisWindowType = WindowType.武馆; wg.locationType = WindowBase.LocationWindowConnectionType.RightPack;
        Progress("HanTan"); Btn(W + "HanTan/RightPanel/XiuLianButton"); Txt(W + "HanTan/RightPanel/HungerText/Value"); Txt(W + "HanTan/RightPanel/NeiliText/Value");
        var ht = Make(W + "HanTan", typeof(HanTanWindow)).GetComponent<HanTanWindow>(); ht.thisWindowType = WindowType.寒潭; ht.locationType = WindowBase.LocationWindowConnectionType.RightPack;
        // Makes an exploration window whose explore button is assigned directly and which also has
        // a money reward text. 密林 and 后山 are both built this way.
        void Explore<T>(string n, WindowType t) where T : ExploreWindow
        {
            Progress(n); Txt(W + n + "/RightPanel/RewardPack/RewardMoney"); var b = Btn(W + n + "/RightPanel/ExploreButton");
            var e = Make(W + n, typeof(T)).GetComponent<T>(); e.exploreButton = b; e.thisWindowType = t; e.locationType = WindowBase.LocationWindowConnectionType.RightPack;
        }
        Explore<MilinWindow>("Milin", WindowType.密林); Explore<BackMountWindow>("BackMount", WindowType.后山);
        Progress("BlackSmith"); Txt(W + "BlackSmith/RightPanel/MoneyText/Value");
        // Makes a card template with an Image and a Value text, and sets the SingleBaseCard's
        // private valueText by name. It returns the card component instead of the object.
        SingleBaseCard Card(string n) { var c = Prefab(n, typeof(Image)); var v = Txt("Prefabs/" + n + "/Value"); var sc = c.AddComponent<SingleBaseCard>(); Set(sc, "valueText", v); return sc; }
        var bs = Make(W + "BlackSmith", typeof(BlackSmithWindow)).GetComponent<BlackSmithWindow>();
        // The smith gets one attack card template, one defence card template and four card
        // buttons, Card0 to Card3.
        bs.AttackCard = Card("AtkCard"); bs.DefenseCard = Card("DefCard"); bs.cardButtons = new Button[4];
        for (int i = 0; i < 4; i++) bs.cardButtons[i] = Btn(W + "BlackSmith/RightPanel/Cards/Card" + i);
        bs.thisWindowType = WindowType.铁匠铺; bs.locationType = WindowBase.LocationWindowConnectionType.RightPack;
        Progress("YiZhan");
        // The waystation has five destination buttons, Des0 to Des4, each with a location image.
        // StoryTests sets out through Des1.
        for (int i = 0; i < 5; i++) { Btn(W + "YiZhan/RightPanel/ButtonContainer/Des" + i); Img(W + "YiZhan/RightPanel/ButtonContainer/Des" + i + "/LocImg"); }
        Btn(W + "YiZhan/RightPanel/SetOutBtn");
        var yz = Make(W + "YiZhan", typeof(YiZhanWindow)).GetComponent<YiZhanWindow>(); yz.thisWindowType = WindowType.驿站; yz.locationType = WindowBase.LocationWindowConnectionType.RightPack;
        // Fills one sprite per value of the Map enum, so a lookup by any map finds a sprite.
        var ms = new Dictionary<Map, Sprite>(); foreach (Map m in Enum.GetValues(typeof(Map))) ms[m] = Spr();
        Set(yz, "mapSprite", ms); Set(yz, "frameSprite", Sprs(3));
        // The ferry window has only a close button. It uses the no-function window type with a
        // fixed hint string.
        Btn(W + "DuKou/Close"); var nf = Make(W + "DuKou", typeof(WindowBase_NoFunction)).GetComponent<WindowBase_NoFunction>();
        nf.thisWindowType = WindowType.渡口; nf.locationType = WindowBase.LocationWindowConnectionType.NoFunc; nf.hintStr = "hint";

        // inventory
        string inv = W + "Inventory";
        Btn(inv + "/BgImage/Close"); Make(inv + "/BgImage/ItemPack"); Btn(inv + "/BgImage/RightButton"); Btn(inv + "/BgImage/LeftButton");
        // Four tag buttons, Tag0 to Tag3, exist before TagManagerInInventory is added to their
        // parent. That manager receives two tag sprites.
        for (int i = 0; i < 4; i++) Btn(inv + "/BgImage/Tags/Tag" + i);
        Make(inv + "/BgImage/Tags", typeof(TagManagerInInventory)).GetComponent<TagManagerInInventory>().tagSprites = Sprs(2);
        Txt(inv + "/BgImage/ItemDes/DesDetail"); Make(inv + "/BgImage/ItemDes/TutorialDes"); Txt(inv + "/BgImage/ItemDes/Title"); Btn(inv + "/BgImage/UseItem");
        // The inventory window gets a type of 物品 but no location link, since it is not opened from
        // a place in town.
        var iw = Make(inv, typeof(InventoryWindow)).GetComponent<InventoryWindow>(); iw.itemPrefab = invItem; iw.thisWindowType = WindowType.物品;
        // seller
        string se = W + "Seller";
        Btn(se + "/Close"); Make(se + "/ItemPack"); Txt(se + "/Title"); Btn(se + "/RightButton"); Btn(se + "/LeftButton");
        Txt(se + "/ItemDes/DesDetail"); Txt(se + "/ItemDes/Title"); Txt(se + "/ItemDes/Value"); Btn(se + "/SellItemBtn"); Txt(se + "/CurrentMoneyTitle/CurrentMoneyValue");
        // The seller window reuses InvItem as its template and is given no window type here.
        Make(se, typeof(SellerWindow)).GetComponent<SellerWindow>().itemPrefab = invItem;
        // character
        string ch = W + "Character";
        // BasePack_CharWindow is added after its day and money texts exist.
        Btn(ch + "/Close"); Txt(ch + "/RightPack/BasePack/BaseInfo/BaseDay"); Txt(ch + "/RightPack/BasePack/BaseInfo/BaseMoney"); Make(ch + "/RightPack/BasePack", typeof(BasePack_CharWindow));
        var skillItem = Prefab("SkillItem", typeof(Image), typeof(Button)); Txt("Prefabs/SkillItem/Text");
        Make(ch + "/RightPack/SkillPack/SkillList"); Txt(ch + "/RightPack/SkillPack/SkillDes"); Txt(ch + "/RightPack/SkillPack/SkillName");
        Set(Make(ch + "/RightPack/SkillPack", typeof(SkillPack_CharWindow)).GetComponent<SkillPack_CharWindow>(), "skillPrefab", skillItem);
        string fp = ch + "/RightPack/FellowPack";
        Btn(fp + "/Fellows/LeftButton"); Btn(fp + "/Fellows/RightButton");
        // Four fellow frames, F0 to F3, each a button with a name, an HP image and an in-team
        // button.
        for (int i = 0; i < 4; i++) { string f = fp + "/Fellows/FellowContainer/F" + i; Btn(f); Txt(f + "/Name"); Img(f + "/HP"); Btn(f + "/InTeamBtn"); }
        Txt(fp + "/EquipSummary"); Txt(fp + "/SkillDes"); Txt(fp + "/SkillName");
        var fel = Make(fp, typeof(FellowPack_CharWindow)).GetComponent<FellowPack_CharWindow>(); Set(fel, "inTeamBtnSprites", Sprs(2)); Set(fel, "frameSprite", Sprs(2));
        Txt(ch + "/LeftPack/Attrs"); for (int i = 0; i < 3; i++) Btn(ch + "/LeftPack/Tags/Tag" + i);
        // Nine skill slots, Slot0 to Slot8, each a button with a text child, exist before
        // LeftPack_CharWindow is added.
        for (int i = 0; i < 9; i++) { Btn(ch + "/LeftPack/SkillSlots/Slot" + i); Txt(ch + "/LeftPack/SkillSlots/Slot" + i + "/Text"); }
        Make(ch + "/LeftPack", typeof(LeftPack_CharWindow));
        Make(ch, typeof(CharacterWindow)).GetComponent<CharacterWindow>().thisWindowType = WindowType.人物;
        // mission
        string mi = W + "Mission";
        Btn(mi + "/Close"); Btn(mi + "/Tags/Main"); Btn(mi + "/Tags/Side");
        // StepItem is a plain Text template. StepPart_MissionWindow receives it by field name.
        var stepItem = Prefab("StepItem", typeof(Text)); Make(mi + "/StepPart/StepList");
        Set(Make(mi + "/StepPart", typeof(StepPart_MissionWindow)).GetComponent<StepPart_MissionWindow>(), "stepItemPrefab", stepItem);
        var titleItem = Prefab("TitleItem", typeof(Image), typeof(Button)); Txt("Prefabs/TitleItem/Text");
        // The title list gets its template and a two-sprite frame set, both by field name.
        var tl = Make(mi + "/TitleList", typeof(TitleList_MissionWindow)).GetComponent<TitleList_MissionWindow>(); Set(tl, "titleItemPrefab", titleItem); Set(tl, "titleFrameSprite", Sprs(2));
        Make(mi, typeof(MissionWindow)).GetComponent<MissionWindow>().thisWindowType = WindowType.任务;
        // craft
        string cr = W + "Craft";
        Btn(cr + "/Close");
        // The two tag buttons are kept in order, BluePrint first, and given to CraftSystemWindow's
        // tagButtons at the end.
        var crTags = new[] { Btn(cr + "/Tags/BluePrint"), Btn(cr + "/Tags/Free") };
        string ip = cr + "/ItemPack";
        Txt(ip + "/DesPanel/Text");
        // ItemPack_CraftSytem is added before its slots, and each of its array fields is filled by
        // assignment below.
        var itp = Make(ip, typeof(ItemPack_CraftSytem)).GetComponent<ItemPack_CraftSytem>();
        itp.targetItemImage = Img(ip + "/Target/Image"); itp.targetBackGround = Img(ip + "/Target/BG"); itp.targetName = Txt(ip + "/Target/Name");
        // Three slots. Each array index matches the slot number in the path.
        itp.images = new Image[3]; itp.imageCover = new Image[3]; itp.backGroundImage = new Image[3]; itp.itemNames = new Text[3];
        // k copies i for each pass. The lambdas all share the single loop variable i, which
        // reaches 3 once the loop ends, so capturing i would make every slot call OnClickItem(3).
        // With k, clicking Slot1 calls OnClickItem(1).
        for (int i = 0; i < 3; i++) { string s = ip + "/Slot" + i; var sb = Btn(s); int k = i; sb.onClick.AddListener(() => itp.OnClickItem(k));
            itp.backGroundImage[i] = sb.GetComponent<Image>(); itp.images[i] = Img(s + "/Image"); itp.imageCover[i] = Img(s + "/Cover"); itp.itemNames[i] = Txt(s + "/Name"); }
        itp.craftingButton = Btn(ip + "/CraftButton"); itp.craftingButtonText = Txt(ip + "/CraftButton/Text"); itp.crossingImg = Spr();
        // The button and toggle listeners are wired here in code, because no inspector links exist
        // for these objects.
        itp.craftingButton.onClick.AddListener(itp.OnClickCraftingButton);
        // Makes the food and medicine tabs, each with a clickable title and a highlight
        // background, plus two sprites per tab. The blueprint pack and the inventory pack each
        // call it once.
        void Tabs(string p) { Make(p + "/FoodTab/TabTitle", typeof(Image), typeof(EventTriggerScriptable)); Img(p + "/FoodTab/HighLightBG");
            Make(p + "/MediTab/TabTitle", typeof(Image), typeof(EventTriggerScriptable)); Img(p + "/MediTab/HighLightBG");
            var t = Make(p, typeof(Tabs_CraftWindow)).GetComponent<Tabs_CraftWindow>(); Set(t, "foodSprits", Sprs(2)); Set(t, "mediSprits", Sprs(2)); }
        string bp = cr + "/BluePrintPack";
        Make(bp + "/BluePrintList/List"); Tabs(bp + "/Tabs");
        var bpp = Make(bp, typeof(BluePrintPack_CraftSystem)).GetComponent<BluePrintPack_CraftSystem>();
        // The up and down buttons and the toggle are assigned directly. The toggle's value change
        // calls OnChangeToggle.
        bpp.downButton = Btn(bp + "/Down"); bpp.upButton = Btn(bp + "/Up"); bpp.onlyUsableToggle = Make(bp + "/Toggle", typeof(Toggle)).GetComponent<Toggle>();
        bpp.onlyUsableToggle.onValueChanged.AddListener(bpp.OnChangeToggle);
        var bpItem = Prefab("BpItem", typeof(Text), typeof(Button)); Set(bpp, "itemPrefab", bpItem);
        string ipc = cr + "/InventoryPack";
        Btn(ipc + "/LeftButton"); Btn(ipc + "/RightButton"); Txt(ipc + "/PageNum"); Make(ipc + "/List"); Tabs(ipc + "/Tabs");
        var craftItem = Prefab("CraftItem"); Make("Prefabs/CraftItem/ItemFrame", typeof(Image), typeof(EventTriggerScriptable)); Img("Prefabs/CraftItem/ItemFrame/ItemImage"); Txt("Prefabs/CraftItem/ItemFrame/Number");
        // The craft inventory pack clones CraftItem, whose frame holds an image and a number text.
        Make(ipc, typeof(InventoryPack_CraftSystem)).GetComponent<InventoryPack_CraftSystem>().craftingPrefab = craftItem;
        // CraftSystemWindow is added after all three of its packs, and only then do its tag
        // buttons and window type get set.
        var csw = Make(cr, typeof(CraftSystemWindow)).GetComponent<CraftSystemWindow>(); Set(csw, "tagButtons", crTags); csw.thisWindowType = WindowType.制作;
        // system
        string sy = W + "System";
        Btn(sy + "/Close");
        // Three system tags, each with a text image child, a click trigger and two sprites for the
        // background and two for the text.
        for (int i = 0; i < 3; i++) { Img(sy + "/Main/Tags/Tag" + i + "/BtnTextImg"); var tb = Make(sy + "/Main/Tags/Tag" + i, typeof(Image), typeof(EventTriggerScriptable), typeof(TagBtn_SystemPack)).GetComponent<TagBtn_SystemPack>(); tb.tagBgSprites = Sprs(2); tb.btnTextSprites = Sprs(2); }
        // Five save slots, Slot0 to Slot4, each with a CanvasGroup, a click trigger and a content
        // text.
        for (int i = 0; i < 5; i++) { Make(sy + "/Main/MainBg/SavePack/Slot" + i, typeof(CanvasGroup), typeof(EventTriggerScriptable)); Txt(sy + "/Main/MainBg/SavePack/Slot" + i + "/ContentText"); }
        Make(sy + "/Main/MainBg/SavePack", typeof(SaveLoadPack_System));
        // The music and effect sliders exist before SettingPack_System is added.
        Make(sy + "/Main/MainBg/SettingPack/Music/Slider", typeof(Slider)); Make(sy + "/Main/MainBg/SettingPack/Effect/Slider", typeof(Slider)); Make(sy + "/Main/MainBg/SettingPack", typeof(SettingPack_System));
        Make(sy, typeof(SystemWindow));
        // LNW
        string ln = "Canvas_Vary/LocationNPC";
        Img(ln + "/LeftPack/SceneImageBG/SceneImage"); Txt(ln + "/RightPack/LocationDesPack/Des"); Txt(ln + "/Title");
        // Three NPC frames, N0 to N2, each with a portrait under Mask and a CharName text.
        // StoryTests matches an NPC by the text shown in CharName.
        for (int i = 0; i < 3; i++) { string n = ln + "/LeftPack/NPCs/N" + i; Make(n, typeof(Image), typeof(EventTriggerScriptable)); Img(n + "/Mask/SpriteImg"); Txt(n + "/CharName"); }
        // Three task entries, T0 to T3 excluded, each a button with a text child. StoryTests
        // always picks T0.
        for (int i = 0; i < 3; i++) { Btn(ln + "/RightPack/TaskPacK/TaskList/T" + i); Txt(ln + "/RightPack/TaskPacK/TaskList/T" + i + "/Text"); }
        Make(ln + "/RightPack/TaskPacK/TaskTitle"); Btn(ln + "/RightPack/ButtonPack/ChatBtn"); Btn(ln + "/RightPack/ButtonPack/FunctionBtn"); Txt(ln + "/RightPack/ButtonPack/FunctionBtn/Text");
        // The portrait dictionary starts empty.
        var lnw = Make(ln, typeof(LocationNPCWindow)).GetComponent<LocationNPCWindow>(); Set(lnw, "npcFrames", Sprs(2)); lnw.npcProtrait = new Dictionary<int, Sprite>();
        // UIManager_Vary is added to Canvas_Vary only after every panel and window under it has
        // been built.
        Make("Canvas_Vary", typeof(UIManager_Vary));

        // Canvas_Static
        Img("Canvas_Static/BgImage");
        var btns = new Dictionary<WindowType, Button>();
        // Fifteen buttons keyed by window type and named after the enum text, e.g.
        // "Canvas_Static/BaseScene/驿站". They cover the four menu actions and the eleven town
        // places.
        foreach (WindowType t in new[] { WindowType.人物, WindowType.任务, WindowType.制作, WindowType.睡觉, WindowType.物品, WindowType.八方酒馆, WindowType.药庐, WindowType.集市, WindowType.武馆, WindowType.寒潭, WindowType.密林, WindowType.后山, WindowType.铁匠铺, WindowType.驿站, WindowType.渡口 })
            btns[t] = Btn("Canvas_Static/BaseScene/" + t);
        // BaseScene receives the button map by field name, after all the buttons exist.
        Set(Make("Canvas_Static/BaseScene", typeof(CanvasGroup), typeof(BaseScene)).GetComponent<BaseScene>(), "allBtns", btns);
        // UIManagerStatic is added last, over the finished Canvas_Static tree.
        Make("Canvas_Static", typeof(UIManagerStatic));
    }

}
