/*
 * Shows the player's owned items in a paged, tab-filtered grid during battle, and uses the chosen
 * supply. Init builds a fixed set of 15 slot widgets once. OpenWindow resets the state and selects
 * the default tab, which runs OnClickTag, which runs ShowAllItem. ShowAllItem rebuilds showedItems
 * from the owned-item dictionary, fills the slots for the current page and refreshes the page
 * buttons. Clicking a slot records its slot index and enables the use button. UseItem maps that
 * slot index back into showedItems through the current page, spends one strategy point, and
 * applies the supply's effects to the game data through UseSupply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RPGSaveSystem;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class InventoryWindowInBattle : MonoBase
{   
    //提供keyID，获取数量
    private Dictionary<string, int> allOwnedItems = new Dictionary<string, int>();

    //被展示的Item, 越界后需要处理显示
    private List<ItemIDAndNum> showedItems = new List<ItemIDAndNum>();

    /// <summary>
    /// Exactly itemsPerPage slot widgets, reused on every page. An index into this list is a
    /// position on the page, not an index into showedItems.
    /// </summary>
    private List<ItemInInventory> items;
    public GameObject itemPrefab;

    /// <summary>
    /// -5 means nothing is chosen. Any negative value is skipped when un-highlighting the previous
    /// slot.
    /// </summary>
    private int currentChosenIndex;
    private int itemsPerPage = 15;
    private int currentPage = 0;
    
    private GameData gd;
    

    private Button closeButton;
    private Button leftButton;
    private Button rightButton;

    private SharedInfoInBattle sharedInfoInBattle;

    private TagManagerInInventory tagManager;
    /// <summary>
    /// -5 means no tab is active. ShowAllItem then lists every owned item, and OnClickTag skips
    /// un-highlighting the previous tab.
    /// </summary>
    private int currentTagIndex;

    private Text desText;
    private Text titleText;

    private Button useBtn;

    /// <summary>
    /// Must be called before OpenWindow: it caches the game data, the UI references and the slot
    /// widgets, and it wires the tab callback that OpenWindow invokes directly.
    /// </summary>
    public void Init(SharedInfoInBattle _shareinfo)
    {
        gd = GameManager.Instance.GameData;
        gameObject.SetActive(false);
        closeButton = transform.Find("Close").GetComponent<Button>();
        closeButton.onClick.AddListener(OnClickHide);
        allOwnedItems = gd.OwnedItems;
        Transform itemPack = transform.Find("ItemPack");
        items = new List<ItemInInventory>();
        // The number of slots created is fixed at itemsPerPage. Changing itemsPerPage after Init
        // would leave the page maths and the slot count out of step.
        for(int i = 0; i < itemsPerPage; i++)
        {
            ItemInInventory item = GameObject.Instantiate(itemPrefab).GetComponent<ItemInInventory>();
            item.transform.SetParent(itemPack);
            item.transform.localScale = Vector3.one;
            items.Add(item);
            item.Init();
            item.OnClickThisButton = OnChooseTheItem;
        }
        rightButton = transform.Find("RightButton").GetComponent<Button>();
        leftButton = transform.Find("LeftButton").GetComponent<Button>();
        rightButton.onClick.AddListener(() => TurnPage(true));
        leftButton.onClick.AddListener(() => TurnPage(false));
        
        tagManager = GetComponentInChildren<TagManagerInInventory>(true);
        // This is set before tagManager.Init, so tag clicks during initialisation already reach
        // OnClickTag.
        tagManager.OnChoosetheTag = OnClickTag;
        tagManager.Init();

        sharedInfoInBattle = _shareinfo;

        desText = transform.Find("ItemDes/DesDetail").GetComponent<Text>();
        titleText = transform.Find("ItemDes/Title").GetComponent<Text>();

        useBtn = transform.Find("UseItem").GetComponent<Button>();
        useBtn.onClick.AddListener(UseItem);
    }

    /// <summary>
    /// The order matters. Setting currentTagIndex to -5 makes the next line's call to OnClickTag
    /// pass its same-tab check, so the list is rebuilt every time the window opens, even if the
    /// same tab was active last time.
    /// </summary>
    public void OpenWindow()
    {
        gameObject.SetActive(true);
        desText.text = titleText.text = string.Empty;
        tagManager.InitPanel();
        currentChosenIndex = currentTagIndex = -5;
        
        currentPage = 0;

        // This calls OnClickTag through the delegate assigned in Init, with sound off, so the
        // window opens on the Others tab at page 0.
        tagManager.OnChoosetheTag((int)ForItemTag.Others, false);

        Sound.Instance.PlayEffect("打开背包");
    }
    

    public void OnClickHide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The left button shows on any page after the first. The right button shows only if items
    /// remain beyond this page. Example: with 31 items, page 1 covers indices 15 to 29; 31 &gt; 15
    /// × 2, so right stays visible and page 2 holds just index 30.
    /// </summary>
    private void SetTurnPageButtons()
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

    /// <summary>
    /// There is no bounds check here. The page stays in range only because SetTurnPageButtons hides
    /// the arrows at the ends.
    /// </summary>
    private void TurnPage(bool isNextPage)
    {
        currentPage += isNextPage ? 1 : -1;
        ShowAllItem();
        Sound.Instance.PlayEffect("翻页");
    }

    /// <summary>
    /// Rebuilding clears any selection, the description text and the use button, so a stale slot
    /// index can never be used after a page or tab change.
    /// </summary>
    private void ShowAllItem()
    {
        currentChosenIndex = -5;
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
            foreach (var pair in allOwnedItems)
            {
                var itemType = DataBaseAccess.AllItems[pair.Key].type;
                switch (currentTagIndex)
                {
                    // The Others tab lists both food and medicine, while the Food and Stuff tabs
                    // each list a single type. A tab index not named here lists nothing.
                    case (int)ForItemTag.Others:
                        if (itemType == ItemType.Food || itemType == ItemType.Medicine)
                            showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
                        break;
                    case (int)ForItemTag.Food:
                        if (itemType == ItemType.Food)
                            showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
                        break;
                    case (int)ForItemTag.Stuff:
                        if (itemType == ItemType.Medicine)
                            showedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
                        break;
                }
            }
        }
        for (int i = 0; i < itemsPerPage; i++)
        {
            // Page p shows showedItems[15p] to [15p + 14]. Slots past the end of the list are
            // blanked.
            if (showedItems.Count > i + itemsPerPage * currentPage)
            {
                ItemIDAndNum iaan = showedItems[i + itemsPerPage * currentPage];
                items[i].SetItem(DataBaseAccess.AllItems[iaan.id], iaan.numbers);
            }
            else
            {
                items[i].SetToEmpty();
            }
        }
        SetTurnPageButtons();
        desText.text = titleText.text = string.Empty;
        useBtn.interactable = false;
    }

    /// <summary>
    /// The strategy-point check comes before anything else, so a failed use changes no data. The
    /// point itself is spent inside UseSupply through an event.
    /// </summary>
    private void UseItem()
    {
        if (sharedInfoInBattle.strPoint <= 0)
        {
            WarningMsgManager.Instance.ShowMsg("策略点不足", WarningColor.Red);
            return;
        }
        // This turns the on-page slot index into a list index, for example slot 3 on page 1 is
        // showedItems[18]. It relies on the use button being enabled only after a slot was chosen.
        ItemIDAndNum iaan = showedItems[currentChosenIndex + itemsPerPage * currentPage];
        string itemID = iaan.id;
        UseSupply(DataBaseAccess.AllItems[itemID]);
        gd.RemoveItem(itemID, 1);
        // If some of the item is left, only the chosen slot is refreshed with the new count and
        // the selection stays. If the last one was used, the whole list is rebuilt, which also
        // clears the selection.
        if (allOwnedItems.ContainsKey(itemID))
        {
            Debug.Log(items.Count);
            items[currentChosenIndex].SetItem(allOwnedItems[itemID], false);
        }
        else
        {
            ShowAllItem();
        }
    }


    /// <summary>
    /// Re-clicking the active tab does nothing. Switching tabs un-highlights the old tab (unless
    /// none was active), highlights the new one and returns to page 0.
    /// </summary>
    private void OnClickTag(int index, bool isNeedSound)
    {
        if (index == currentTagIndex)
            return;
        if (currentTagIndex >= 0)
        {
            tagManager.ChangeTagSprite(currentTagIndex, false);
        }
        currentTagIndex = index;
        tagManager.ChangeTagSprite(currentTagIndex, true);
        currentPage = 0;
        ShowAllItem();
        if (isNeedSound)
        {
            Sound.Instance.PlayEffect("点选标签");
        }
    }

    /// <summary>
    /// The cast assumes every item reachable here is a SupplyInfo. After health is applied, a
    /// health-bar event with the new values is sent, and if health reaches 0 or below the battle
    /// ends as a loss. The rest of the effects are still applied after that.
    /// </summary>
    private void UseSupply(ItemBase theItem)
    {
        SupplyInfo supply = (SupplyInfo)theItem;
        gd.ChangeHealth(supply.healthRecover);
        gd.ChangeMaxHealth(supply.maxHealthBonus);
        SendEvent("ChangeHealthBar", new HealthBarChangeArgs()
            {
                isPlayer = true,
                currentHealth = gd.Health,
                maxHealth = gd.MaxHealth
            });
        if (gd.Health <= 0)
        {
            SendEvent("EndBattle", false);
        }
        
        //hungerRecover
        //maxhungerBonus
        gd.ChangeHunger(supply.hungerRecover);
        gd.ChangeMaxHunger(supply.maxhungerBonus);

        //neiliRecovery
        //maxNeiliBonus
        gd.ChangeNeili(supply.neiliRecovery);
        gd.ChangeMaxNeili(supply.maxNeiliBonus);
        // The 0 argument carries no amount. The events appear to prompt other listeners to refresh
        // their neili and tili displays after the direct data changes above.
        SendEvent("UseNeliInBattle", 0);

        //tiliRecovery
        //maxTiliBonus
        gd.ChangeTili(supply.tiliRecovery);
        gd.ChangeMaxTili(supply.maxTiliBonus);
        SendEvent("UseTiliInBattle", 0);
        
        // Spends the strategy point that UseItem checked for.
        SendEvent("ChangeStrPointInBattle", -1);

        if(supply.statAndStack != null && supply.statAndStack.Count > 0)
        {
            for(int i = 0; i < supply.statAndStack.Count; i ++)
            {
                GameManager.Instance.GameData.GetStat((StatType)supply.statAndStack[i].stat, supply.statAndStack[i].stack);
            }
        }
        if(supply.removeStat != null && supply.removeStat.Count > 0)
        {
            for(int i = 0; i < supply.removeStat.Count; i ++)
            {
                GameManager.Instance.GameData.RemoveStat((StatType)supply.removeStat[i]);
            }
        }
        
        Sound.Instance.PlayEffect("使用补给品");
        // A supply may also have an extra skill, looked up by item ID. Items without one skip it.
        if (DataBaseAccess.AllSupplySkill.TryGetValue(theItem.ID, out var supplySkill))
        {
            supplySkill.Excute(true);
        }
    }

    /// <summary>
    /// The slot's position in items is its on-page index. Clicking the slot that is already chosen
    /// does nothing.
    /// </summary>
    private void OnChooseTheItem(ItemInInventory item)
    {
        int newIndex = items.IndexOf(item);
        if (currentChosenIndex == newIndex)
            return;
        if (currentChosenIndex >= 0)
        {
            items[currentChosenIndex].UnChooseItem();
        }
        currentChosenIndex = newIndex;
        
        titleText.Fade(0, 1, 0.5f);
        titleText.text = item.ThisItem.Name;
        
        desText.Fade(0, 1, 0.5f);
        desText.text = item.ThisItem.description;
        
        useBtn.interactable = true;
    }
}
