/*
 * Shows the unlocked recipes as a paged list of text buttons. The list is filtered by the active
 * tab, where 0 keeps food recipes and 1 keeps medicine, and optionally by whether every crafting
 * material is owned. Init wires the tabs and page buttons and must run before InitPanel, which
 * clears the old highlight and selects tab 0. A tab click, toggle change, page turn or
 * OnCombineButton rebuilds the filtered list and redraws one page through ShowAllItem. A click
 * highlights the row in yellow, remembers its page and slot, and passes the recipe ID to
 * OnClickItemAct.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;

public class BluePrintPack_CraftSystem : MonoBehaviour
{
    Button[] itemButtons;

    /// <summary>
    /// Rows per page, and also the fixed length of itemButtons.
    /// </summary>
    int itemsPerPage = 14;

    /// <summary>
    /// Slot of the highlighted row on ChosenPage; any negative value means nothing is selected.
    /// </summary>
    int chosenIndex = -5;
    /// <summary>
    /// 保存之前选择的物品栏页码
    /// </summary>
    int ChosenPage = -5;
    /// <summary>
    /// Zero-based page shown now.
    /// </summary>
    int currentPage;

    public Button downButton;
    public Button upButton;

    /// <summary>
    /// 点击一个配方的时候激活的事件
    /// </summary>
    public System.Action<string> OnClickItemAct;

    /// <summary>
    /// 当前显示的物品（配方）
    /// </summary>
    List<string> ShowedBp;

    /// <summary>
    /// 满足条件的配方
    /// </summary>
    List<string> availableBP;

    /// <summary>
    /// 已经解锁的配方
    /// </summary>
    List<string> ownedBP;

    public Toggle onlyUsableToggle;
    bool istoggleOn;

    /// <summary>
    /// Color given to every row that is not highlighted.
    /// </summary>
    Color textOriginalColor = new Color(0.196f, 0.196f, 0.196f);

    Transform listParent;

    [SerializeField]
    private GameObject itemPrefab;

    Tabs_CraftWindow tabs;

    /// <summary>
    /// Stays -5 until the first tab click; while it is neither 0 nor 1, ItemMeetStandard applies no
    /// type filter.
    /// </summary>
    int currentTag = -5;

    #region 由CraftSystemWindow调用的函数

    public void Init()
    {
        tabs = GetComponentInChildren<Tabs_CraftWindow>(true);
        tabs.Init(ClickTag);

        listParent = transform.Find("BluePrintList/List");

        itemButtons = new Button[itemsPerPage];

        ownedBP = Singleton<GameManager>.Instance.GameData.AcquiredRecipe;
        ShowedBp = new List<string>();

        #region 给翻页按钮绑定事件
        downButton.onClick.AddListener(() => { TurnPage(true); });
        upButton.onClick.AddListener(() => { TurnPage(false); });
        #endregion
    }

    public void InitPanel()
    {
        // A non-negative index means that button was clicked earlier, so it already exists in
        // itemButtons.
        if (chosenIndex >= 0)
        {
            // 重置之前选中的物品栏
            itemButtons[chosenIndex].GetComponent<Text>().color = textOriginalColor;
        }

        chosenIndex = ChosenPage = -5;
        onlyUsableToggle.isOn = false;
        istoggleOn = false;
        //合成分类默认在“合成”标签
        tabs.OnclickTab(0);
    }
    #endregion


    /// <summary>
    /// 0：合成 1：拆分
    /// </summary>
    /// <param name="index"></param>
    public void ClickTag(int index)
    {
        // Back to the first page, because the new tab's list may have fewer pages than the old
        // one.
        currentPage = 0;
        currentTag = index;
        ShowAllItem();
    }

    /// <summary>
    /// 显示合成配方
    /// </summary>

    void ShowAllItem()
    {
        // Rebuilt on every call, so the tab, the toggle and newly owned materials are all applied
        // each time.
        availableBP = new List<string>();
        foreach (string bp in ownedBP)
        {
            if (ItemMeetStandard(bp))
            {
                availableBP.Add(bp);
            }
        }

        ShowedBp.Clear();
        for (int i = 0; i < itemsPerPage; i++)
        {
            // Maps slot to list index, for example page 1, slot 3 reads availableBP[17], so that
            // row is shown only when there are at least 18 recipes.
            if (i + currentPage * itemsPerPage < availableBP.Count)
            {
                if (!GetItemBtn(i).gameObject.activeSelf)
                {
                    GetItemBtn(i).gameObject.SetActive(true);
                }
                // ShowedBp is filled in slot order for this page only, so OnClickItem can turn a
                // slot number into a recipe ID.
                ItemBase item = DataBaseAccess.AllItems[availableBP[i + currentPage * itemsPerPage]];
                Text nameText = GetItemBtn(i).GetComponent<Text>();
                nameText.text = item.Name;
                nameText.color = textOriginalColor;
                ShowedBp.Add(item.ID);
            }
            else
            {
                if (GetItemBtn(i).gameObject.activeSelf)
                {
                    GetItemBtn(i).gameObject.SetActive(false);
                }
            }
        }

        SetTurnPageButtons();

        #region 判断当前选中的物品是否在当前显示表单中
        // If the selection was made on another page, that slot now holds a different recipe and
        // loses its highlight; on the same page every row was just repainted in the original
        // color, so the selected row is made yellow again.
        if (ChosenPage != currentPage)
        {
            if (chosenIndex >= 0)
            {
                GetItemBtn(chosenIndex).GetComponent<Text>().color = textOriginalColor;
            }
        }
        else if (chosenIndex >= 0)
        {
            //重涂上中文本颜色
            GetItemBtn(chosenIndex).GetComponent<Text>().color = Color.yellow;
        }
        #endregion
    }

    /// <summary>
    /// Buttons are created on first use and then reused; the listener captures the slot index, so
    /// every button always reports the same slot whatever recipe it shows.
    /// </summary>
    Button GetItemBtn(int index)
    {
        if (itemButtons[index] != null)
        {
            return itemButtons[index];
        }

        Button newBtn = Instantiate(itemPrefab, listParent).GetComponent<Button>();
        newBtn.onClick.AddListener(() => { OnClickItem(index); });
        itemButtons[index] = newBtn;
        return itemButtons[index];
    }

    /// <summary>
    /// A recipe passes only if its type matches the tab and, when the toggle is on, all its
    /// materials are owned.
    /// </summary>
    bool ItemMeetStandard(string id)
    {
        SupplyInfo supply = DataBaseAccess.GetSupply(id);
        if (currentTag == 0 && supply.type != ItemType.Food)
        {
            return false;
        }

        if (currentTag == 1 && supply.type != ItemType.Medicine)
        {
            return false;
        }

        if (istoggleOn && !CheckUsable(supply))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only checks that each material ID is a key of OwnedItems; quantities are not compared.
    /// </summary>
    bool CheckUsable(SupplyInfo item)
    {
        foreach (var material in item.craftingMat)
        {
            if (!Singleton<GameManager>.Instance.GameData.OwnedItems.ContainsKey(material))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 点击物品栏
    /// </summary>
    /// <param name="index"></param>
    void OnClickItem(int index)
    {
        // The old highlight is cleared only when it is on the visible page; otherwise that slot
        // shows another recipe and already has the original color.
        if (ChosenPage == currentPage && chosenIndex >= 0)
        {
            itemButtons[chosenIndex].GetComponent<Text>().color = textOriginalColor;
        }
        itemButtons[index].GetComponent<Text>().color = Color.yellow;
        chosenIndex = index;
        ChosenPage = currentPage;

        // OnClickItemAct is invoked without a null check, so it must be assigned before any row
        // can be clicked.
        OnClickItemAct(ShowedBp[index]);
        Singleton<Sound>.Instance.PlayEffect("点击物品");
    }

    void SetTurnPageButtons()
    {
        if (currentPage == 0)
        {
            if (upButton.gameObject.activeSelf)
            {
                upButton.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!upButton.gameObject.activeSelf)
            {
                upButton.gameObject.SetActive(true);
            }
        }

        // Example: with 30 recipes on page 1, 30 > 28, so the down button appears and page 2 shows
        // the last two.
        if (availableBP.Count > itemsPerPage * (currentPage + 1))
        {
            if (!downButton.gameObject.activeSelf)
            {
                downButton.gameObject.SetActive(true);
            }
        }
        else
        {
            if (downButton.gameObject.activeSelf)
            {
                downButton.gameObject.SetActive(false);
            }
        }
    }

    void TurnPage(bool isNextPage)
    {
        // There is no range check here; the buttons hidden by SetTurnPageButtons keep the page
        // inside the valid range.
        currentPage += isNextPage ? 1 : -1;
        ShowAllItem();
        Singleton<Sound>.Instance.PlayEffect("翻页");
    }

    public void OnChangeToggle(bool isOn)
    {
        if (ChosenPage == currentPage && chosenIndex >= 0)
        {
            itemButtons[chosenIndex].GetComponent<Text>().color = textOriginalColor;
        }

        // The filter changes the list, so the selection and the page are both reset before the
        // rebuild.
        chosenIndex = -5;
        currentPage = 0;
        istoggleOn = isOn;
        ShowAllItem();
    }

    /// <summary>
    /// 用于合成制作按钮的逻辑 内容带制作
    /// </summary>
    public void OnCombineButton()
    {
        // Drops the selection and rebuilds after crafting, so a toggle filter reflects consumed
        // materials; ShowAllItem repaints every visible row, so the old highlight needs no
        // separate reset.
        chosenIndex = -5;
        ShowAllItem();
    }

}
