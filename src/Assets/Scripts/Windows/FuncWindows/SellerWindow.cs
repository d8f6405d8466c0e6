/*
 * Buyer window that lists owned items of one type, 14 per page, and buys them back at half their
 * price. It opens through the OpenSellerWindow event, whose argument is the ItemType; ShowWindow
 * sets the type and title, opens the window and resets the page, the selection and the money
 * display. Choosing a slot shows its name, description and sell price and enables selling. A sale
 * adds the money, animates the money text from the old to the new value, removes one unit, then
 * updates that slot's count or rebuilds the page if the item is gone.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using DG.Tweening;

public class SellerWindow : WindowBase
{
    Dictionary<string, int> allOwnedItems = new Dictionary<string, int>();

    /// <summary>
    /// Filtered entries across all pages, rebuilt by every ShowAllItem.
    /// </summary>
    List<ItemIDAndNum> showedItems = new List<ItemIDAndNum>();

    List<ItemInInventory> items;
    public GameObject itemPrefab;
    /// <summary>
    /// Slot index on the current page; -5 means none.
    /// </summary>
    int currentChosenIndex;

    int currentPage;

     const int itemsPerPage = 14;

    Button leftButton;
    Button rightButton;

    Text titleText;

    Text itemDesText;
    Text itemTitleText;

    Text priceText;

    Text currentMoneyText;

    Button sellBtn;

    ItemType sellerItemType;

    Color originalMoneyCol;

    /// <summary>
    /// Registers for the OpenSellerWindow event and builds the 14 slots once; every slot is reused
    /// on each page and reports clicks to OnChooseTheItem.
    /// </summary>
    [Button("初始化面板")]
    public override void Init()
    {
        base.Init();
        RegisterEvent("OpenSellerWindow");
        gd = Singleton<GameManager>.Instance.GameData;
        allOwnedItems = gd.OwnedItems;

        var itemPackTransform = transform.Find("ItemPack");
        titleText = transform.Find("Title").GetComponent<Text>();

        items = new List<ItemInInventory>();
        for (int i = 0; i < itemsPerPage; i++)
        {
            ItemInInventory item = Instantiate(itemPrefab).GetComponent<ItemInInventory>();
            var t = item.transform;
            t.SetParent(itemPackTransform);
            t.localScale = Vector3.one;
            items.Add(item);

            item.Init();
            item.OnClickThisButton = OnChooseTheItem;

        }

        rightButton = transform.Find("RightButton").GetComponent<Button>();
        leftButton = transform.Find("LeftButton").GetComponent<Button>();
        rightButton.onClick.AddListener(() => { TurnPage(true); });
        leftButton.onClick.AddListener(() => { TurnPage(false); });

        itemDesText = transform.Find("ItemDes/DesDetail").GetComponent<Text>();
        itemTitleText = transform.Find("ItemDes/Title").GetComponent<Text>();
        priceText = transform.Find("ItemDes/Value").GetComponent<Text>();
        sellBtn = transform.Find("SellItemBtn").GetComponent<Button>();
        sellBtn.onClick.AddListener(SellItem);

        currentMoneyText = transform.Find("CurrentMoneyTitle/CurrentMoneyValue").GetComponent<Text>();
        originalMoneyCol = currentMoneyText.color;
    }

    void OnChooseTheItem(ItemInInventory item)
    {
        // The slot's position in items equals its position on the page, which SellItem relies on.
        int index = items.IndexOf(item);
        if(currentChosenIndex == index)
        {
            return;
        }

        if(currentChosenIndex >= 0)
        {
            items[currentChosenIndex].UnChooseItem();
        }

        currentChosenIndex = index;

        itemTitleText.Fade(0f, 1f, 0.5f, null);
        itemTitleText.text = item.ThisItem.Name;

        itemDesText.Fade(0f, 1f, 0.5f, null);
        itemDesText.text = item.ThisItem.description;

        priceText.Fade(0f, 1f, 0.5f, null);
        // Integer division: a price of 15 sells for 7. The cast assumes every listed item is a
        // SupplyInfo.
        priceText.text = string.Format("售价:{0}", (((SupplyInfo)item.ThisItem).price/2).ToString());

        sellBtn.interactable = true;
    }

    public override void Execute(string eventcode, object args)
    {
        base.Execute(eventcode, args);
        if (eventcode == "OpenSellerWindow")
            ShowWindow((ItemType)args);
    }

    [Button("打开面板")]
    public void ShowWindow(ItemType itemType)
    {
        sellerItemType = itemType;
        // Any type other than Food gets the medicine buyer title.
        titleText.text = itemType == ItemType.Food ? "食品收购商" : "药品收购商";
        OpenWindow();
        // InitPanel runs after OpenWindow, so the panel is reset every time the window opens.
        InitPanel();
    }

    void InitPanel()
    {
        priceText.text = itemDesText.text = itemTitleText.text = string.Empty;
        currentChosenIndex = -5;
        currentMoneyText.text = gd.Money.ToString();
        currentMoneyText.Fade(0f, 1f, 0.5f, null);
        currentPage = 0;
        ShowAllItem();
    }

    void SetTurnPageButtons()
    {
        if (currentPage == 0)
        {
            if (leftButton.gameObject.activeSelf)
            {
                leftButton.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!leftButton.gameObject.activeSelf)
            {
                leftButton.gameObject.SetActive(true);
            }
        }

        // Example: 20 matching items on page 0 give 20 > 14, so the right button shows; on page 1,
        // 20 > 28 fails, so it hides.
        if (showedItems.Count > itemsPerPage * (currentPage + 1))
        {
            if (!rightButton.gameObject.activeSelf)
            {
                rightButton.gameObject.SetActive(true);
            }
        }
        else
        {
            if (rightButton.gameObject.activeSelf)
            {
                rightButton.gameObject.SetActive(false);
            }
        }
    }

    void TurnPage(bool isNextPage)
    {
        currentPage += isNextPage ? 1 : -1;
        ShowAllItem();
        Singleton<Sound>.Instance.PlayEffect("翻页");
    }

    void ShowAllItem()
    {
        // Every rebuild drops the selection; the sell button is disabled at the end, so SellItem
        // cannot run until a slot is chosen again.
        currentChosenIndex = -5;

        showedItems = new List<ItemIDAndNum>();
        foreach (var item in allOwnedItems)
        {
            ItemType type = DataBaseAccess.AllItems[item.Key].type;
            // Keeps only items whose type equals the seller's type, for the four listed types; any
            // other seller type lists nothing.
            switch (sellerItemType)
            {
                case ItemType.Medicine:
                    if(type == ItemType.Medicine)
                    {
                        showedItems.Add(new ItemIDAndNum(item.Key, item.Value));
                    }
                    break;
                case ItemType.Food:
                    if (type == ItemType.Food)
                    {
                        showedItems.Add(new ItemIDAndNum(item.Key, item.Value));
                    }
                    break;
                case ItemType.MiJi:
                    if (type == ItemType.MiJi)
                    {
                        showedItems.Add(new ItemIDAndNum(item.Key, item.Value));
                    }
                    break;
                case ItemType.Speical:
                    if (type == ItemType.Speical)
                    {
                        showedItems.Add(new ItemIDAndNum(item.Key, item.Value));
                    }
                    break;
                default: break;
            }
        }

        for (int i = 0; i < itemsPerPage; i++)
        {
            // Example: page 1, slot 0 shows showedItems[14].
            if (showedItems.Count > i + itemsPerPage * currentPage)
            {
                ItemIDAndNum item = showedItems[i + itemsPerPage * currentPage];
                items[i].SetItem(DataBaseAccess.AllItems[item.id], item.numbers);
            }
            else
            {
                items[i].SetToEmpty();
            }
        }

        SetTurnPageButtons();

        priceText.text = itemDesText.text = itemTitleText.text = string.Empty;
        sellBtn.interactable = false;
    }

    void SellItem()
    {
        Singleton<Sound>.Instance.PlayEffect("购买物品");

        Debug.Log(string.Format("出售物品\t所有物品的数量: {0}, 当前选中的物品: {1}, 当前的页码: {2}", showedItems.Count.ToString(), currentChosenIndex.ToString(),currentPage.ToString()));

        // Turns slot and page back into a list index, for example slot 2 on page 1 is entry 16.
        ItemIDAndNum item = showedItems[currentChosenIndex + itemsPerPage * currentPage];
        string id = item.id;
        ItemBase thisItem = DataBaseAccess.AllItems[id];

        // Read before the money changes, so it can start the count-up animation.
        int previousMoney = gd.Money;

        gd.ChangeMoney(((SupplyInfo)thisItem).price/2);
        SendEvent("OnUpdateMoney", null);

        // Stops tweens on the money text, such as the color fade from an earlier sale, before
        // restarting it.
        currentMoneyText.DOKill();

        currentMoneyText.text = previousMoney.ToString();
        currentMoneyText.color = Color.green;

        currentMoneyText.DOColor(originalMoneyCol, 1.5f).SetEase(Ease.InQuint);

        // Counts the shown number from the old total to the new one over 1.5 seconds.
        DOTween.To(() => previousMoney, x => previousMoney = x, gd.Money, 1.5f)
                .OnUpdate(() =>
                {
                    currentMoneyText.text = previousMoney.ToString();
                });

        gd.RemoveItem(id, 1);
        // If the id is still a key, units remain and only this slot's count is updated; otherwise
        // the list is rebuilt, which also clears the selection.
        if (allOwnedItems.ContainsKey(id))
        {
            item.numbers -= 1;
            items[currentChosenIndex].SetItem(item.numbers, false);
        }
        else
        {
            ShowAllItem();
        }     
        
    }

}
