/*
 * Base shop window with five market slots, filled by weighted random picks from allPossibleItems,
 * which subclasses fill by overriding InitPossibleItem. Init builds the slots once. Each opening
 * clears the selection and disables buying; the stock is rerolled only when the game day differs
 * from the day of the last roll. Buying checks the money, deducts the price, grants one unit and
 * sends OnUpdateMoney.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 商店的基类
/// </summary>
public class ShopWindowBase : WindowBase_FullPack
{
    public GameObject itemPrefab;

    /// <summary>
    /// Maps each item that can be stocked to its pick weight.
    /// </summary>
    protected Dictionary<SupplyInfo, int> allPossibleItems;

    /// <summary>
    /// 可显示5个物品
    /// </summary>
    ItemInMarket[] items;

    ItemInMarket currentChosenSlot;

    Button purChaseButton;

    Text desText;

    /// <summary>
    /// Number of market slots.
    /// </summary>
    int initItemSlotsNumber = 5;

    /// <summary>
    /// -5 never equals a game day here, so the first opening always rolls the stock.
    /// </summary>
    int lastDay = -5;

    public override void Init()
    {
        base.Init();

        items = new ItemInMarket[initItemSlotsNumber];
        var parent = fullPack.transform.Find("ItemPack");
        desText = fullPack.transform.Find("DesPack/Text").GetComponent<Text>();
        for (int i = 0; i < initItemSlotsNumber; i++)
        {
            GameObject item = Instantiate(itemPrefab);
            item.transform.SetParent(parent);
            item.transform.localScale = Vector2.one;
            items[i] = item.GetComponent<ItemInMarket>();
            items[i].Initialization();
            items[i].OnClickThisButton = OnChooseTheItem;
        }

        purChaseButton = fullPack.transform.Find("BuyButton").GetComponent<Button>();
        purChaseButton.onClick.AddListener(OnClickBuyButton);

        // Called last, so an override runs after the slots and buttons exist.
        InitPossibleItem();
    }

    public virtual void InitPossibleItem()
    {
        allPossibleItems = new Dictionary<SupplyInfo, int>();
    }

    protected override void OpenWindow()
    {
        base.OpenWindow();
        GameData gd = Singleton<GameManager>.Instance.GameData;

        for (int i = 0; i < initItemSlotsNumber; i++)
        {
            items[i].UnChooseItem();
        }

        currentChosenSlot = null;
        purChaseButton.interactable = false;

        // Reopening on the same day keeps the earlier stock.
        if (lastDay != gd.CurrentDay)
        {

            lastDay = gd.CurrentDay;

            ShowItems();
        }

        desText.text = " ";
    }

    public virtual void ShowItems()
    {
        // 随机选商品拿来显示
        Dictionary<string, int> weightTable = new Dictionary<string, int>();
        foreach (var item in allPossibleItems)
        {
            weightTable.Add(item.Key.ID, item.Value);
        }

        for (int i = 0; i < initItemSlotsNumber; i++)
        {
            string itemID = StaticData.PickItemByWeight(weightTable);
            // Removing each pick makes the five slots show different items.
            weightTable.Remove(itemID);
            this.items[i].Show(DataBaseAccess.GetSupply(itemID));
        }
    }

    /// <summary>
    /// 选择物品栏的逻辑
    /// </summary>
    /// <param name="item"></param>
    void OnChooseTheItem(ItemInMarket item)
    {
        if (currentChosenSlot == item)
        {
            return;
        }

        if (currentChosenSlot != null)
        {
            // 取消之前选中的物品栏
            currentChosenSlot.UnChooseItem();
            desText.text = " ";
        }

        // Buying becomes possible only from here, so OnClickBuyButton always has a chosen slot.
        currentChosenSlot = item;
        purChaseButton.interactable = true;
        desText.text = currentChosenSlot.GetDes();
    }

    protected void OpenSellerWindow(ItemType itemType)
    {
        // Hides this shop before the event asks the seller window to open.
        OnClickHide();
        SendEvent("OpenSellerWindow", itemType);
    }

    /// <summary>
    /// 点击购买物品
    /// </summary>
    void OnClickBuyButton()
    {



        SupplyInfo item = currentChosenSlot.thisItem;

        // Too little money shows a warning and changes nothing.
        if (gd.Money < item.price)
        {
            WarningMsgManager.Instance.ShowMsg("金钱不足", WarningColor.Red);
            return;
        }
        
        gd.ChangeMoney(-item.price);
        SendEvent("OnUpdateMoney");

        // The slot keeps its item and stays chosen, so it can be bought again.
        gd.GetItem(item.ID, 1,true);
        WarningMsgManager.Instance.ShowMsg("获得物品： " + item.Name);
        Singleton<Sound>.Instance.PlayEffect("购买物品");

    }
}
