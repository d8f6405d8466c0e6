using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Locations, sub-locations, shops, sellers, the inventory, crafting and the top bar, clicked through as a player does.
public class LocationsShopsAndInventoryTests : TownTest
{
    const string LN = "Canvas_Vary/LocationNPC/", TM = "Canvas_Vary/TopMostProperties/";

    static bool Active(string path) => Find<Transform>(path).gameObject.activeInHierarchy;
    static void Tap(string path) => Tap(Find<Transform>(path));
    static void Tap(Transform t) { t.GetComponent<EventTriggerScriptable>().OnPointerClick(null); Engine.Step(); }
    static void Send(string code, object args) { EventManager.Instance.OnSendEvent(code, args); Run(1f); }
    static Transform Slot(string list, int i) => Find<Transform>(list).GetChild(i);
    static void TapSlot(string list, int i) => Tap(Slot(list, i).Find("ItemFrame"));
    static string[] NPCs() => Enumerable.Range(0, 3).Where(i => Active(LN + "LeftPack/NPCs/N" + i)).Select(i => Text(LN + "LeftPack/NPCs/N" + i + "/CharName")).ToArray();
    static string NPCName(WindowType t) => GM.nPCsManager.intrinsicNpcs[t].Name;

    // Opens a location, picks its own NPC and presses the function button.
    static void UseFunction(WindowType t)
    {
        Open(t);
        Tap(LN + "LeftPack/NPCs/N0");
        Click(LN + "RightPack/ButtonPack/FunctionBtn");
    }

    [Fact]
    public void ALocationShowsItsDescriptionAndItsNPCs()
    {
        NewGameInTown();
        Open(WindowType.八方酒馆);

        Assert.True(Active(W + "Bar") && Active(LN + "LeftPack"));
        Assert.Equal("八方酒馆", Text(LN + "Title"));
        Assert.Equal("des of 八方酒馆", Text(LN + "RightPack/LocationDesPack/Des"));
        Assert.Equal(new[] { NPCName(WindowType.八方酒馆), GM.nPCsManager.npcDic[1].Name }, NPCs());
        Click(W + "Bar/Close"); Run(1f);
        Assert.False(Active("Canvas_Vary/LocationNPC"));

        // a place with no plot NPC adds its hint
        Send("UnLockButton", WindowType.渡口);
        Open(WindowType.渡口);
        Assert.Equal("des of 渡口\n<color=yellow>(hint)</color>", Text(LN + "RightPack/LocationDesPack/Des"));
        Assert.Equal(new[] { NPCName(WindowType.渡口) }, NPCs());
        AssertNoExceptions();
    }

    [Fact]
    public void ASubLocationHubLeadsToItsUnlockedSubLocations()
    {
        NewGameInTown();
        Scenes.BuildHub();
        string btns = W + "Hub/RightPanel/ButtonContainer/", des = LN + "RightPack/LocationDesPack/Des";
        Send("OnClickOpenWindow", WindowType.八岭山);

        Assert.Equal("八岭山", Text(LN + "Title"));
        Assert.Equal("des of 八岭山", Text(des));
        Assert.Equal(new[] { "密林深处", "后山小径" }, new[] { Text(btns + "B0/LocationName"), Text(btns + "B1/LocationName") });
        Assert.True(Find<Button>(btns + "B0").interactable);
        Assert.False(Find<Button>(btns + "B1").interactable);
        Assert.False(Active(btns + "B2"));

        Click(btns + "B0");
        Assert.Equal("密林深处", Text(LN + "Title"));
        Assert.Equal(new[] { NPCName(WindowType.密林) }, NPCs());
        Tap(LN + "LeftPack/NPCs/N0");
        Assert.False(Active(W + "Hub/RightPanel"));
        Click(LN + "RightPack/ButtonPack/FunctionBtn");
        Assert.True(Active(W + "Hub/RightPanel"));
        Assert.Equal("des of 密林深处\n<color=yellow>(hint)</color>", Text(des));

        Send("UnLockButton", WindowType.后山);
        Click(W + "Hub/Close"); Run(1f);
        Send("OnClickOpenWindow", WindowType.八岭山);
        Assert.True(Find<Button>(btns + "B1").interactable);
        AssertNoExceptions();
    }

    SupplyInfo[] Goods(string shop) => Enumerable.Range(0, 5).Select(i => Slot(W + shop + "/FullPack/ItemPack", i).GetComponent<ItemInMarket>().thisItem).ToArray();

    // Opens the shop, checks its five goods against its pool and buys the first one.
    SupplyInfo[] Buy(string shop, WindowType t, System.Func<SupplyInfo, bool> pool)
    {
        UseFunction(t);
        Assert.True(Active(W + shop + "/FullPack"));
        var goods = Goods(shop);
        Assert.Equal(5, goods.Distinct().Count());
        Assert.All(goods, g => Assert.True(pool(g), g.Name));

        int money = Data.Money;
        TapSlot(W + shop + "/FullPack/ItemPack", 0);
        Assert.Equal(goods[0].description, Text(W + shop + "/FullPack/DesPack/Text"));
        Click(W + shop + "/FullPack/BuyButton");
        Assert.Equal(money - goods[0].price, Data.Money);
        Assert.True(Data.OwnedItems.ContainsKey(goods[0].ID));
        Click(W + shop + "/Close"); Run(1f);
        return goods;
    }

    [Fact]
    public void TheMarketTheBarAndTheDoctorSellFiveGoodsADay()
    {
        NewGameInTown();
        Data.ChangeMoney(500);
        var market = Buy("Market", WindowType.集市, s => s.type == ItemType.Food && s.itemLevel == ItemLevel.Trivial);
        Buy("Bar", WindowType.八方酒馆, s => s.type == ItemType.Food && (s.itemLevel == ItemLevel.green || s.itemLevel == ItemLevel.blue));
        Buy("Doctor", WindowType.药庐, s => s.type == ItemType.Medicine && s.itemLevel != ItemLevel.Trivial);

        UseFunction(WindowType.集市);
        Assert.Equal(market, Goods("Market"));
        Data.ChangeMoney(-Data.Money);
        TapSlot(W + "Market/FullPack/ItemPack", 0);
        Click(W + "Market/FullPack/BuyButton");
        Assert.Contains("金钱不足", WarningMsgManager.Instance.ShowBox.text);
        Assert.Equal(0, Data.Money);
        Click(W + "Market/Close"); Run(1f);

        Data.CurrentDay++;
        UseFunction(WindowType.集市);
        Assert.NotEqual(market, Goods("Market"));
        AssertNoExceptions();
    }

    // From the shop's sell button: the seller lists only `id`; one is sold for half its price.
    static void Sell(WindowType shopType, string shop, string title, string id)
    {
        UseFunction(shopType);
        Click(W + shop + "/FullPack/SellButton"); Run(1f);
        Assert.False(Active(W + shop));
        Assert.Equal(title, Text(W + "Seller/Title"));
        Assert.Equal(DataBaseAccess.AllItems[id].Name, Slot(W + "Seller/ItemPack", 0).Find("ItemName").GetComponent<Text>().text);
        Assert.Equal("", Slot(W + "Seller/ItemPack", 1).Find("ItemName").GetComponent<Text>().text);

        int money = Data.Money, price = ((SupplyInfo)DataBaseAccess.AllItems[id]).price / 2, n = Data.OwnedItems[id];
        TapSlot(W + "Seller/ItemPack", 0);
        Assert.Equal("售价:" + price, Text(W + "Seller/ItemDes/Value"));
        Click(W + "Seller/SellItemBtn");
        Assert.Equal(money + price, Data.Money);
        Assert.Equal(n - 1, Data.OwnedItems.TryGetValue(id, out int left) ? left : 0);
        Click(W + "Seller/Close"); Run(1f);
    }

    [Fact]
    public void FoodAndMedicineSellForHalfTheirPrice()
    {
        NewGameInTown();
        Data.GetItem("Medi3");
        Sell(WindowType.八方酒馆, "Bar", "食品收购商", "Food1");
        Sell(WindowType.药庐, "Doctor", "药品收购商", "Medi3");
        Assert.False(Data.OwnedItems.ContainsKey("Medi3"));
        AssertNoExceptions();
    }

    // In the open inventory: picks the tab, the item in the given slot, and uses it.
    static void UseInInventory(int tab, int slot)
    {
        string inv = W + "Inventory/BgImage/";
        Click(inv + "Tags/Tag" + tab);
        TapSlot(inv + "ItemPack", slot);
        Click(inv + "UseItem");
    }

    [Fact]
    public void TheInventoryUsesSuppliesMijisAndSpecialItems()
    {
        NewGameInTown();
        Data.ChangeHealth(-80); Data.ChangeHunger(-60);
        foreach (var id in new[] { "Medi17", "Food7", "Miji2", "Spe1", "Spe2", "Spe3" }) Data.GetItem(id);
        Open(WindowType.物品);
        Assert.True(Active(W + "Inventory"));

        UseInInventory(0, 0); // 暖阳丹: +5, then its skill gives +45 below 30 %
        Assert.Equal(70, Data.Health);
        Assert.False(Data.OwnedItems.ContainsKey("Medi17"));
        UseInInventory(1, 1); // 红烧肉
        Assert.Equal((90, 80, 5), (Data.Hunger, Data.Health, Data.Stats.stats[StatType.Filled]));

        UseInInventory(2, 0);
        Assert.True(Active(W + "Inventory/BgImage/ItemDes/TutorialDes"));
        Assert.Contains("Miji2", Data.LearnedMiji);
        Assert.False(Data.OwnedItems.ContainsKey("Miji2"));

        int money = Data.Money;
        UseInInventory(3, 0); // 郎中的谢礼: money, a recipe, 2 解毒丹 and a miji
        Assert.Equal(money + 50, Data.Money);
        Assert.Equal(new[] { "Medi3" }, Data.AcquiredRecipe);
        Assert.Equal(2, Data.OwnedItems["Medi4"]);
        Assert.Contains("Miji6", Data.OwnedMiji);

        int before = Data.OwnedItems.Values.Sum() + Data.AcquiredRecipe.Count;
        UseInInventory(3, 0); // 旧包袱 (used up): lvl + 2 rolls, each a recipe or an item
        Assert.True(Data.OwnedItems.Values.Sum() + Data.AcquiredRecipe.Count > before);
        TapSlot(W + "Inventory/BgImage/ItemPack", 0);
        Assert.Equal("渡船文书", Text(W + "Inventory/BgImage/ItemDes/Title"));
        Assert.False(Find<Button>(W + "Inventory/BgImage/UseItem").interactable);
        AssertNoExceptions();
    }

    const string CR = W + "Craft/";

    [Fact]
    public void ABlueprintCraftsWhenAllItsMaterialsAreOwned()
    {
        NewGameInTown();
        Data.AddRecipe("Food10"); Data.AddRecipe("Food12");
        Data.GetItem("Food3"); Data.GetItem("Food6");
        Open(WindowType.制作);
        Assert.True(Active(CR + "BluePrintPack"));
        Button Bp(int i) => Slot(CR + "BluePrintPack/BluePrintList/List", i).GetComponent<Button>();
        Assert.Equal(new[] { "桂花糕", "八宝鸭" }, new[] { Bp(0).GetComponent<Text>().text, Bp(1).GetComponent<Text>().text });

        Click(Bp(1)); // 八宝鸭: 米饭 owned, 青菜 and 酱牛肉 missing
        Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, 3).Select(i => Active(CR + "ItemPack/Slot" + i + "/Cover")).ToArray());
        Assert.False(Find<Button>(CR + "ItemPack/CraftButton").interactable);
        Find<Toggle>(CR + "BluePrintPack/Toggle").isOn = true; Engine.Step();
        Assert.False(Bp(1).gameObject.activeSelf);

        Click(Bp(0));
        Click(CR + "ItemPack/CraftButton");
        Assert.Equal(1, Data.OwnedItems["Food10"]);
        Assert.Equal(new[] { "Food10", "Food12" }, Data.AcquiredRecipe);
        Assert.False(Data.OwnedItems.ContainsKey("Food3") || Data.OwnedItems.ContainsKey("Food6"));
        AssertNoExceptions();
    }

    [Fact]
    public void FreeCraftingFindsARecipeOrShowsTheCross()
    {
        NewGameInTown();
        foreach (var id in new[] { "Food3", "Food4", "Food6" }) Data.GetItem(id);
        Open(WindowType.制作);
        Click(CR + "Tags/Free");
        string list = CR + "InventoryPack/List";
        void Pick(string id) => TapSlot(list, Data.OwnedFood.Select(p => p.Key).ToList().IndexOf(id));
        var target = Find<Image>(CR + "ItemPack/Target/Image");
        var cross = Find<ItemPack_CraftSytem>(CR + "ItemPack").crossingImg;

        Pick("Food3"); Pick("Food4"); // no recipe
        Click(CR + "ItemPack/CraftButton");
        Assert.Same(cross, target.sprite);
        Run(0.3f);
        Click(CR + "ItemPack/CraftButton");
        Run(0.3f);
        Assert.Same(cross, target.sprite);
        Run(0.5f);
        Assert.NotSame(cross, target.sprite);

        Pick("Food4"); Pick("Food6"); // 米饭 + 鸡蛋 = 桂花糕
        Click(CR + "ItemPack/CraftButton");
        Assert.Contains("Food10", Data.AcquiredRecipe);
        Assert.Contains("<color=#1A9830ff>获得配方：桂花糕</color>", Find<Text>("WarningMsg/Box").text);
        Assert.Equal(1, Data.OwnedItems["Food10"]);
        Assert.Equal(new[] { "Food1", "Food4", "Food10" }, Data.OwnedFood.Select(p => p.Key).ToArray());
        AssertNoExceptions();
    }

    [Fact]
    public void TheTopBarFollowsTheUpdateEvents()
    {
        NewGameInTown();
        Run(2f);
        Assert.Equal(("100/100", "100/100", "10/10", "10/10", "130"), (Text(TM + "Health/Value"), Text(TM + "Hunger/Value"), Text(TM + "GongLiPack/Neili/Value"), Text(TM + "GongLiPack/Tili/Value"), Text(TM + "MoneyPack/Value")));

        Data.ChangeHealth(-40); Data.ChangeHunger(-30); Data.ChangeMaxNeili(5); Data.ChangeTili(-4); Data.ChangeMoney(20); Data.UseActionPoint();
        foreach (var e in new[] { "OnUpdateHealth", "OnUpdateHunger", "OnUpdateNeili", "OnUpdateTili", "OnUpdateMoney", "OnUpdateActionValue" })
            EventManager.Instance.OnSendEvent(e);
        Assert.Equal(Color.red, Find<Text>(TM + "Health/Value").color);
        Assert.Equal(Color.green, Find<Text>(TM + "MoneyPack/Value").color);
        Assert.Equal(Color.red, Find<Text>(TM + "ActionBar/Text").color);
        Run(2f);
        Assert.Equal(("60/100", "70/100", "10/15", "6/10", "150", Data.CurrentAction.ToString()),
            (Text(TM + "Health/Value"), Text(TM + "Hunger/Value"), Text(TM + "GongLiPack/Neili/Value"), Text(TM + "GongLiPack/Tili/Value"), Text(TM + "MoneyPack/Value"), Text(TM + "ActionBar/Text")));
        Assert.Equal(0.6, Find<Image>(TM + "Health/BarBG/BarFill").fillAmount, 3);
        Assert.Equal(0.7, Find<Image>(TM + "Hunger/BarBG/BarFill").fillAmount, 3);
        Assert.Equal(Color.white, Find<Text>(TM + "Health/Value").color);
        AssertNoExceptions();
    }
}
