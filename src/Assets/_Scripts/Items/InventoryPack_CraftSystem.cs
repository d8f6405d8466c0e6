/*
 * Shows a paged grid of owned food or medicine, 20 slots per page, chosen by the active tab, and
 * reports clicks on filled slots through OnClickItemAct. Init wires the page buttons and hands
 * ClickTag to the tab bar as its callback. InitPanel clears the tag and asks the tabs to select
 * tab 0. ClickTag and OnCombineButton rebuild the ID lists from GameData and redraw from page 0.
 * Slot objects are created on first use from craftingPrefab and kept in slotPool. The triedItems
 * list, which this class only reads, decides which visible slots get the chosen frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class InventoryPack_CraftSystem : MonoBehaviour
{
    private Button rightButton, leftButton;
    private Text pageNumText;
    private int currentPage;
    /// <summary>
    /// -5 means no tab is selected; RefreshOwnedItems maps 0 to food and 1 to medicine.
    /// </summary>
    private int currentTag = -5;
    /// <summary>
    /// Passes the item ID, the item's index in the whole owned list (not its slot), and the current
    /// tag.
    /// </summary>
    public Action<string, int, int> OnClickItemAct;//to know which one is being selected
    private GameData gameData;

    public GameObject craftingPrefab;

    private Transform slotParent;

    Tabs_CraftWindow tabs;

    /// <summary>
    /// One entry per slot, 20 to match itemsPerPage; entries stay null until GetItemInCafting first
    /// creates them.
    /// </summary>
    private ItemInCrafting[] slotPool = new ItemInCrafting[20];

    /// <summary>
    /// Holds the UI references of one grid slot and the ID it shows, empty when the slot is blank.
    /// </summary>
    public class ItemInCrafting
    {
        public EventTriggerScriptable itemBtns;

        public Image itemImg, frameImg;
        public Text itemNumber;
        public string itemId;
        /// <summary>
        /// Blanks both sprites and clears the count and ID, so a click on the slot is ignored.
        /// </summary>
        public void Reset()
        {
            this.itemNumber.text = this.itemId = string.Empty;
            this.frameImg.sprite = this.itemImg.sprite = SpriteManager.Instance.Blank;
        }

        /// <summary>
        /// The icon fades in from alpha 0 over 0.5 s. A count of 1 shows no number; any other count
        /// also fades in.
        /// </summary>
        public void Show(string id, int number)
        {
            itemId = id;
            itemImg.sprite = SpriteManager.Instance.GetItemIconImage(id);
            itemImg.color = StaticData.Alpha0Color;
            itemImg.DOFade(1, 0.5f);
            if (number == 1)
                itemNumber.text = string.Empty;
            else
            {
                itemNumber.text = number.ToString();
                itemNumber.color = StaticData.Alpha0Color;
                itemNumber.DOFade(1, 0.5f);
            }
        }



    }

    private int itemsPerPage = 20;
    private List<string> allOwnedItems = new List<string>();
    private List<string> allOwnedFood = new List<string>();
    private List<string> allOwnedMedi = new List<string>();

    public void Init()
    {
        leftButton = transform.Find("LeftButton").GetComponent<Button>();
        rightButton = transform.Find("RightButton").GetComponent<Button>();
        pageNumText = transform.Find("PageNum").GetComponent<Text>();
        rightButton.onClick.AddListener(() =>
        {
            TurnPage(true);
        });

        leftButton.onClick.AddListener(() =>
        {
            TurnPage(false);
        });
        gameData = GameManager.Instance.GameData;
        slotParent = transform.Find("List");
        tabs = GetComponentInChildren<Tabs_CraftWindow>(true);
        tabs.Init(ClickTag);
    }
    /// <summary>
    /// Rebuilds both ID lists from GameData's dictionaries. allOwnedItems then refers to one of
    /// those list objects rather than a copy, so the next Clear also empties it. A tag other than 0
    /// or 1 leaves allOwnedItems as it was.
    /// </summary>
    private void RefreshOwnedItems()
    {
        allOwnedFood.Clear();
        allOwnedMedi.Clear();
        foreach (KeyValuePair<string, int> pair in GameManager.Instance.GameData.OwnedMedi)
        {
            allOwnedMedi.Add(pair.Key);
        }
        foreach (KeyValuePair<string, int> pair in GameManager.Instance.GameData.OwnedFood)
        {
            allOwnedFood.Add(pair.Key);
        }
        switch (currentTag)
        {
            case 0:
                allOwnedItems = allOwnedFood;
                break;
            case 1:
                allOwnedItems = allOwnedMedi;
                break;
        }

    }
    /// <summary>
    /// The tab callback: it switches category and always restarts at page 0.
    /// </summary>
    public void ClickTag(int index)
    {
        currentTag = index;
        currentPage = 0;
        RefreshOwnedItems();
        ShowAllItem();
    }
    public void InitPanel()
    {
        // Reset first, so selecting tab 0 starts from a cleared state.
        currentTag = -5;
        tabs.OnclickTab(0);
    }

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

        // Same rule as the fellow window: with 25 items, page 0 gives 25 > 20 so Right shows, and
        // page 1 gives 25 > 40 so it hides.
        if (allOwnedItems.Count > (itemsPerPage) * (currentPage + 1))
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

    private void TurnPage(bool isNextPage)
    {
        currentPage += isNextPage ? 1 : -1;
        ShowAllItem();
        Sound.Instance.PlayEffect("翻页");
    }

    // index: 0~19
    private void ClickOnItem(int index)
    {
        // Slot index plus 20 per page gives the list index; for example slot 3 on page 2 is item
        // 43. Empty slots past the end are ignored.
        if (index + itemsPerPage * currentPage >= allOwnedItems.Count)
            return;
        OnClickItemAct(allOwnedItems[index + itemsPerPage * currentPage], index + itemsPerPage * currentPage, currentTag);
        Sound.Instance.PlayEffect("点击物品");
    }



    /// <summary>
    /// Takes a slot index (0 to 19), not a list index; frame sprite 1 means chosen and 0 normal.
    /// </summary>
    public void ChangeFrame(int index, bool isChosen)
    {
        slotPool[index].frameImg.sprite = SpriteManager.Instance.itemFrameIamges[isChosen ? 1 : 0];
    }
    /// <summary>
    /// Takes a list index and only repaints if that item is on the current page under the same tag.
    /// For example, index 23 on page 1 maps to slot 3. The index &lt; itemsPerPage branch gives the
    /// same slot as the modulo.
    /// </summary>
    public void ChangeFrameviaIndexOfOwnedIndex(int index, bool isChosen, int targetTag)
    {
        if (index >= itemsPerPage * currentPage && index < (currentPage + 1) * itemsPerPage &&
            targetTag == currentTag)
        {
            if (index < itemsPerPage)
                ChangeFrame(index, isChosen);
            else
                ChangeFrame(index % itemsPerPage, isChosen);
        }
    }


    /// <summary>
    /// Items whose IDs appear here are drawn with the chosen frame when their page is shown.
    /// </summary>
    [HideInInspector]
    public List<TriedItemsStruct> triedItems = new List<TriedItemsStruct>(3);

    private void ShowAllItem()
    {
        for (int i = 0; i < itemsPerPage; i++)
        {
            int index = currentPage * itemsPerPage + i;

            int itemCount = allOwnedItems.Count;


            if (index < itemCount)
            {
                string itemID = allOwnedItems[index];
                // The count is read from OwnedItems by ID, not from the food or medicine
                // dictionaries the lists came from.
                int number = gameData.OwnedItems[itemID];

                GetItemInCafting(i).Show(itemID, number);

                //highlight it

                if (ThisProjectExtension.ContainsID(triedItems, GetItemInCafting(i).itemId))
                    ChangeFrame(i, true);
                else
                    ChangeFrame(i, false);
            }
            else
            {
                GetItemInCafting(i).Reset();
            }
        }

        // Pages count from 1 on screen, so page 0 shows as page 1.
        pageNumText.text = "第" + (currentPage + 1) + "页";
        SetTurnPageButtons();
    }

    /// <summary>
    /// Rereads the owned lists for the current tag, since crafting changes the inventory, and
    /// returns to page 0.
    /// </summary>
    public void OnCombineButton()
    {
        RefreshOwnedItems();
        currentPage = 0;
        ShowAllItem();
    }
    /// <summary>
    /// Slots are first requested in order 0 to 19 by ShowAllItem, so the instantiated children line
    /// up with slot order under List.
    /// </summary>
    private ItemInCrafting GetItemInCafting(int index)
    {
        if (slotPool[index] != null)
            return slotPool[index];

        var slotTransform = Instantiate(craftingPrefab, slotParent).transform;



        var slot = new ItemInCrafting();
        slotPool[index] = slot;

        slot.itemBtns = slotTransform.Find("ItemFrame").GetComponent<EventTriggerScriptable>();
        slot.frameImg = slot.itemBtns.GetComponent<Image>();
        slot.itemImg = slotTransform.Find("ItemFrame/ItemImage").GetComponent<Image>();
        slot.itemNumber = slotTransform.Find("ItemFrame/Number").GetComponent<Text>();

        // Captures the method's index parameter, so each slot reports its own fixed position.
        slot.itemBtns.SetClickAction(() => { ClickOnItem(index); });

        return slotPool[index];
    }
}
