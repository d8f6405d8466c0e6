/*
 * Shows the player's owned items in a paged grid of 18 reusable slots, filtered by category tab,
 * and lets the player use the selected one. Init builds the slots and wires the tab, page, slot
 * and use callbacks, and each opening resets the view to tab 0, page 0. ShowAllItem rebuilds
 * showedItems from the owned-item dictionary on every tab or page change and fills the slots from
 * the current page's offset; a slot index plus that offset locates the chosen entry. Using an item
 * applies its effect by type, removes one unit from game data, then either lowers the shown count
 * or rebuilds the page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Sirenix.OdinInspector;
using DG.Tweening;


//玩家状态中物品背包窗口
public class InventoryWindow : WindowBase
{
    /// <summary>
    /// Slot components created once in Init and reused for every page; a slot's position in this
    /// list is the selection index.
    /// </summary>
    List<ItemInInventory> items;
    public GameObject itemPrefab;

    /// <summary>
    /// Slot index within the current page, not an index into showedItems; -5 means nothing is
    /// selected.
    /// </summary>
    int currentChosenIndex;
    int currentPage;
    const int itemsPerPage = 18;
    Button leftButton, rightButton;

    TagManagerInInventory tagManager;

    
    /// <summary>
    /// Item id to owned count; Init replaces it with the game data's OwnedItems, and every filter
    /// pass reads from it.
    /// </summary>
    Dictionary<string, int> allOwnedItems = new Dictionary<string, int>();

    /// <summary>
    /// Entries for the current tab in the dictionary's enumeration order; entries are objects, so
    /// UseItem lowering numbers also changes the entry held here.
    /// </summary>
    List<ItemIDAndNum> showedItems = new List<ItemIDAndNum>();

    Text desText;
    Text titleText;
    /// <summary>
    /// Hint shown only while tab 2 (MiJi) is selected.
    /// </summary>
    GameObject mijiSupText;
    Button useBtn;

    public override void Init()
    {
        base.Init();
        
        gd = Singleton<GameManager>.Instance.GameData;
        allOwnedItems = gd.OwnedItems;
        var itemPack = transform.Find("BgImage/ItemPack");

        // Exactly itemsPerPage slots are instantiated under ItemPack, so a page can never show
        // more entries than that.
        items = new List<ItemInInventory>();
        for (int i = 0; i < itemsPerPage; i++)
        {
            var thisItem = Instantiate(itemPrefab).GetComponent<ItemInInventory>();
            var thisItemTransform = thisItem.transform;
            thisItemTransform.SetParent(itemPack);
            thisItemTransform.localScale = Vector3.one;
            items.Add(thisItem);
            thisItem.Init();
            // Every slot routes its click to OnChooseTheItem, which finds the slot by its position
            // in items.
            thisItem.OnClickThisButton = OnChooseTheItem;
        }

        rightButton = transform.Find("BgImage/RightButton").GetComponent<Button>();
        leftButton = transform.Find("BgImage/LeftButton").GetComponent<Button>();

        // Page bounds rely on SetTurnPageButtons hiding these buttons at the first and last page.
        rightButton.onClick.AddListener(() => { TurnPage(true); });
        leftButton.onClick.AddListener(() => { TurnPage(false); });


        tagManager = GetComponentInChildren<TagManagerInInventory>(true);
        // The callback must be set before InitPanel calls it to select the first tab.
        tagManager.OnChoosetheTag = OnClickTag;
        tagManager.Init();

        /// 物品描述区域
        desText = transform.Find("BgImage/ItemDes/DesDetail").GetComponent<Text>();
        mijiSupText = transform.Find("BgImage/ItemDes/TutorialDes").gameObject;
        titleText = transform.Find("BgImage/ItemDes/Title").GetComponent<Text>();
        useBtn = transform.Find("BgImage/UseItem").GetComponent<Button>();

        useBtn.onClick.AddListener(UseItem);
        
    }

    protected override void OpenWindow()
    {
        base.OpenWindow();
        // The panel is reset on every open, so the previous tab, page and selection are not kept.
        InitPanel();
    }

    public void InitPanel()
    {
        desText.text = titleText.text = string.Empty;
        mijiSupText.gameObject.SetActive(false);
        tagManager.InitPanel();
        // Both are set to -5 so the next tab selection is not skipped by OnClickTag's same-tab
        // check and no previous tab sprite is reset.
        currentChosenIndex = currentTagIndex = -5;
        currentPage = 0;
        // Calls OnClickTag through the callback to select tab 0 without sound, which also fills
        // page 0.
        tagManager.OnChoosetheTag(0, false);
    }

    /// <summary>
    /// Left is hidden on page 0; right is shown only if entries remain past this page, e.g. 20
    /// entries show right on page 0 (20 &gt; 18) but not on page 1 (20 &gt; 36 fails).
    /// </summary>
    private void SetTurnPageButtons()
    {
        if (currentPage == 0)
        {
            if (leftButton.gameObject.activeSelf)
                leftButton.gameObject.SetActive(false);
        }
        else
        {
            if (!leftButton.gameObject.activeSelf)
                leftButton.gameObject.SetActive(true);
        }

        if (showedItems.Count > itemsPerPage * (currentPage + 1))
        {
            if (!rightButton.gameObject.activeSelf)
                rightButton.gameObject.SetActive(true);
        }
        else
        {
            if (rightButton.gameObject.activeSelf)
                rightButton.gameObject.SetActive(false);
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
        // Any selection is dropped because slot contents are about to change.
        currentChosenIndex = -5;

        // A negative tab index lists every owned item without filtering.
        if (currentTagIndex < 0)
        {
            showedItems = new List<ItemIDAndNum>();
            foreach (var pair in allOwnedItems)
            {
                showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
            }
        }
        else
        {
            showedItems = new List<ItemIDAndNum>();

            foreach(var pair in allOwnedItems)
            {
                var thisItem = DataBaseAccess.AllItems[pair.Key];
                // Tabs 0 to 3 map to Medicine, Food, MiJi and Speical; any other non-negative
                // index leaves the list empty.
                switch(currentTagIndex)
                {
                    case 0:
                        if (thisItem.type == ItemType.Medicine) showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
                        break;
                    case 1:
                        if (thisItem.type == ItemType.Food) showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
                        break;
                    case 2:
                        if (thisItem.type == ItemType.MiJi) showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
                        break;
                    case 3:
                        if (thisItem.type == ItemType.Speical) showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
                        break;
                }
            }
        }

        for (int i = 0; i < itemsPerPage; i++)
        {
            // Slot i shows showedItems[i + 18 * currentPage], so on page 1 slot 0 shows entry 18;
            // slots past the end are emptied.
            if (showedItems.Count > i + itemsPerPage * currentPage)
            {
                var thisItemIDAndNum = showedItems[i + itemsPerPage * currentPage];
                items[i].SetItem(DataBaseAccess.AllItems[thisItemIDAndNum.id], thisItemIDAndNum.numbers);
            }
            else
            {
                items[i].SetToEmpty();
            }
        }

        SetTurnPageButtons();

        desText.text = titleText.text = string.Empty;
        // Use stays disabled until a slot is chosen, which keeps UseItem from running with the -5
        // sentinel.
        useBtn.interactable = false;
    }


    void UseItem()
    {
        Debug.Log(string.Format("使用物品\t所有物品的数量: {0}, 当前选中的物品: {1}, 当前的页码: {2}", showedItems.Count.ToString(), currentChosenIndex.ToString(), currentPage.ToString()));
        // Turns the page-relative slot back into a list index, e.g. slot 3 on page 2 is entry 39.
        var chosenItem = showedItems[currentChosenIndex + itemsPerPage * currentPage];
        var thisItemID = chosenItem.id;
        var theItem = DataBaseAccess.AllItems[thisItemID];
        switch(theItem.type)
        {
            case ItemType.Medicine:
            case ItemType.Food:
                UseSupply(theItem);
                break;
            case ItemType.MiJi:
                UseMiji(theItem);
                break;
            case ItemType.Speical:
                UseSpeical(theItem);
                break;
        }

        // One unit is removed per use, after the effect has been applied.
        gd.RemoveItem(thisItemID, 1);

        //回归后更新数据
        if (allOwnedItems.ContainsKey(thisItemID))
        {
            // While the id is still owned, only this entry and its slot count are lowered, keeping
            // the selection.
            chosenItem.numbers--;
            items[currentChosenIndex].SetItem(chosenItem.numbers);
        }
        else//如果该物品已经没有了，就重新加载
        {
            // The last unit is gone, so the page is rebuilt, which also clears the selection and
            // disables Use.
            ShowAllItem();
        }
    }

    ///使用补给品
    void UseSupply(ItemBase theItem)
    {
        // Medicine and Food entries must be SupplyInfo for this cast; each current/max change pair
        // is followed by its matching update event.
        var info = (SupplyInfo)theItem;
        gd.ChangeHealth(info.healthRecover);
        gd.ChangeMaxHealth(info.maxHealthBonus);
        SendEvent(EventCode.OnUpdateHealth, null);

        gd.ChangeHunger(info.hungerRecover);
        gd.ChangeMaxHunger(info.maxhungerBonus);
        SendEvent(EventCode.OnUpdateHunger, null);

        gd.ChangeNeili(info.neiliRecovery);
        gd.ChangeMaxNeili(info.maxNeiliBonus);
        SendEvent(EventCode.OnUpdateNeili, null);

        gd.ChangeTili(info.tiliRecovery);
        gd.ChangeMaxTili(info.maxTiliBonus);
        SendEvent(EventCode.OnUpdateTili, null);

        // Stats are granted with their stack counts, then listed stats are removed.
        if (info.statAndStack != null && info.statAndStack.Count > 0)
        {
            for(int i=0;i<info.statAndStack.Count;i++)
            {
                Singleton<GameManager>.Instance.GameData.GetStat((StatType)info.statAndStack[i].stat, info.statAndStack[i].stack);
            }
        }
        if (info.removeStat != null && info.removeStat.Count > 0)
        {
            for (int i = 0; i < info.removeStat.Count; i++)
            {
                Singleton<GameManager>.Instance.GameData.RemoveStat((StatType)info.removeStat[i]);
            }
        }


        Singleton<Sound>.Instance.PlayEffect("使用补给品");

        // Items with a registered SupplySkill also run it, with false passed to Excute.
        if (DataBaseAccess.AllSupplySkill.TryGetValue(theItem.ID, out SupplySkill skill))
        {
            skill.Excute(false);
        }
    }//使用药品

    void UseMiji(ItemBase thisItem)
    {
        WarningMsgManager.Instance.ShowMsg(string.Format("已习得 《{0}》", thisItem.Name), WarningColor.blue);
        Singleton<GameManager>.Instance.GameData.LearnMiji(thisItem.ID);
        Singleton<Sound>.Instance.PlayEffect("使用秘籍");
    }

    void UseSpeical(ItemBase theItem)
    {
        var special = (SpecialInfo)theItem;
        // uncertainLoot picks random rewards; otherwise the item's fixed rewards are given.
        if (special.uncertainLoot)
            SpecialUncertainLoot(special);
        else
            CertainLoot(special);
    }//特殊物品


    void SpecialUncertainLoot(SpecialInfo info)
    {
        // Both rolls use the item level as an integer, so one use can give a miji and supply items
        // together.
        PossibleRewardMiji((int)info.itemLevel);
        PossibleRewardItem((int)info.itemLevel);
    }

    void PossibleRewardMiji(int itemLevel)
    {
        // A 1–100 roll succeeds when it is at most 15 + 6 × level minus miji owned and learned;
        // level 2 with 3 owned and 2 learned gives 22, a 22% chance, and a threshold of 0 or less
        // never succeeds.
        int possible = UnityEngine.Random.Range(1, 101);
        if (possible > 15 + 6 * itemLevel - gd.OwnedMiji.Count- gd.LearnedMiji.Count)
            return;


        var pool = new Dictionary<string, int>();
        foreach (var pair in DataBaseAccess.AllMiji)
        {
            // Only miji not yet owned or learned and not plot loot enter the pool, weighted by
            // their level.
            if (!gd.OwnedMiji.Contains(pair.Key) && !gd.LearnedMiji.Contains(pair.Key) && !pair.Value.plotLoot)
            {
                pool.Add(pair.Key, StaticData.Weight( pair.Value.itemLevel));
            }
        }
        string itemID = StaticData.PickItemByWeight(pool);
        
        // A null pick ends the roll with no reward.
        if (itemID == null)
        {
            return;
        }

        gd.GetItem(itemID);
        var theCard = DataBaseAccess.AllMiji[itemID];
        WarningMsgManager.Instance.ShowMsg("获得秘籍：《" + theCard.Name + "》", WarningColor.blue);
    }


    void PossibleRewardItem(int itemLevel)
    {
        var pool = new Dictionary<string, int>();
        // Pool of non-plot medicine and food keyed by ID; an ID present in both tables would make
        // Dictionary.Add throw.
        foreach (var pair in DataBaseAccess.AllMedis)
        {
            if (pair.Value.plotLoot) continue;
            pool.Add(pair.Value.ID, StaticData.Weight(pair.Value.itemLevel));

        }

        foreach (var pair in DataBaseAccess.AllFood)
        {
            if (pair.Value.plotLoot) continue;
            pool.Add(pair.Value.ID, StaticData.Weight(pair.Value.itemLevel));
        }

        // Makes level + 2 draws, e.g. three at level 1; each pick is removed from the pool, so one
        // use never gives the same item twice.
        for (int i=0; i < itemLevel + 2;i++)
        {
            string itemID = StaticData.PickItemByWeight(pool);
            var theItem = (SupplyInfo)DataBaseAccess.AllItems[itemID];

            pool.Remove(itemID);
            
            //食谱
            if (UnityEngine.Random.Range(0, 101) > 30 && theItem.itemLevel != ItemLevel.Trivial)
            {
                // Range(0, 101) yields 0 to 100, so 70 of 101 rolls turn a non-Trivial pick into
                // its recipe instead of the item; an already known recipe then grants nothing, and
                // Trivial picks always go to the item branch.
                if (!gd.AcquiredRecipe.Contains(itemID))
                {
                    gd.AddRecipe(itemID);
                }
            }
            else
            {
                int weight = StaticData.Weight(theItem.itemLevel);
                int multi = 1;
                int rand = UnityEngine.Random.Range(1, 101);

                // Double amount when the roll is below 5 + weight / 6 in integer division; a
                // weight of 30 gives 10, so rolls 1 to 9 double, a 9% chance.
                int possibleMultiValue = 5 + weight / 6;

                if (rand < possibleMultiValue) multi = 2;

                WarningMsgManager.Instance.ShowMsg($"获得物品：{theItem.Name} X{multi.ToString()}", WarningColor.white);
                gd.GetItem(itemID, multi);
            }
        }

        

    }



    void CertainLoot(SpecialInfo info)
    {
        // Any nonzero amount, negative included, changes money and sends the money update.
        if(info.rewardMoney != 0)
        {
            WarningMsgManager.Instance.ShowMsg($"获得金钱{info.rewardMoney}", WarningColor.Gold);
            gd.ChangeMoney(info.rewardMoney);
            EventManager.Instance.OnSendEvent(EventCode.OnUpdateMoney);
        }

        
        // Only non-Trivial recipes are added; each id is cast to SupplyInfo, so listed recipe ids
        // must be supply items.
        for(int i=0;i<info.rewardRecipes.Count;i++)
        {
            var thisItemId = info.rewardRecipes[i];
            var itemInfo = (SupplyInfo)DataBaseAccess.AllItems[thisItemId];
            if (itemInfo.itemLevel != ItemLevel.Trivial)
            {
                gd.AddRecipe(thisItemId);
            }
        }


        // Each fixed reward is granted in its listed amount; miji get a blue message without a
        // count.
        for(int i=0;i<info.rewardItems.Count;i++)
        {
            var thisItem = info.rewardItems[i];

            gd.GetItem(thisItem.id, thisItem.numbers);
            ItemBase item = DataBaseAccess.AllItems[thisItem.id];
            if (item.type == ItemType.MiJi)
            {
                WarningMsgManager.Instance.ShowMsg("获得秘籍：《" + item.Name + "》", WarningColor.blue);
            }
            else
            {
                WarningMsgManager.Instance.ShowMsg($"获得物品： {item.Name} X{thisItem.numbers}", WarningColor.white);
            }
        }
    }

    /// <summary>
    /// Selected tab; -5 means none, and ShowAllItem treats any negative value as showing all items.
    /// </summary>
    int currentTagIndex;

    void OnClickTag(int index, bool isNeedSound = true)
    {
        // Reselecting the current tab does nothing, keeping the page and selection.
        if (index == currentTagIndex) return;
        // The previous tab sprite is reset only when a real tab was selected.
        if(currentTagIndex >= 0)
        {
            tagManager.ChangeTagSprite(currentTagIndex, false);
        }
        currentTagIndex = index;
        tagManager.ChangeTagSprite(currentTagIndex, true);
        // Each tab change starts again at page 0.
        currentPage = 0;
        ShowAllItem();

        if (index == 2) mijiSupText.gameObject.SetActive(true);
        else mijiSupText.gameObject.SetActive(false);

        if (isNeedSound)
            Singleton<Sound>.Instance.PlayEffect("点选标签");
    }


    void OnChooseTheItem(ItemInInventory item)
    {
        // The slot's list position is the page-relative index used by UseItem.
        var itemIndex = items.IndexOf(item);
        // Clicking the already selected slot does nothing.
        if (currentChosenIndex == itemIndex) return;

        if(currentChosenIndex >= 0)
        {
            items[currentChosenIndex].UnChooseItem();
        }
        currentChosenIndex = itemIndex;

        // Title and description fade in over half a second as their text is set.
        titleText.Fade(0, 1, 0.5f);
        titleText.text = item.ThisItem.Name;
        desText.Fade(0, 1, 0.5f);
        desText.text = item.ThisItem.description;

        // Items flagged notUsable can be selected and read but not used.
        useBtn.interactable = !item.ThisItem.notUsable;
    }
}


/// <summary>
/// Item id paired with a count; numbers is changed in place when an item is used.
/// </summary>
[Serializable]
public class ItemIDAndNum
{
    public string id;
    public int numbers;
    public ItemIDAndNum(string _id, int _number)
    {
        id = _id;
        numbers = _number;
    }
}

/// <summary>
/// Same pairing with an integer id.
/// </summary>
[Serializable]
public class IntIDandNum
{
    public int id;
    public int numbers;
    public IntIDandNum(int _id, int _number)
    {
        id = _id;
        numbers = _number;
    }
}

/// <summary>
/// Integer id paired with a FlowProgress value.
/// </summary>
[Serializable]
public class IntIDandFlowProgress
{
    public int id;
    public FlowProgress progress;

    public IntIDandFlowProgress(int id, FlowProgress progress)
    {
        this.id = id;
        this.progress = progress;
    }

}
