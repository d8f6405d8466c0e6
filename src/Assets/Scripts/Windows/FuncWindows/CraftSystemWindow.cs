/*
 * A crafting window with two tabs, blueprints (0) and inventory (1). The window owns triedItems, a
 * list of up to three picked inventory entries, and shares that same list with the item pack and
 * the inventory pack. The list is cleared on open, on every tab switch and after a successful
 * craft. Inventory clicks toggle entries through AddTriedItem, the item pack removes them through
 * RemoveItems, and after a craft, whichever pack is active gets OnCombineButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftSystemWindow : WindowBase {
    [SerializeField]
    Button[] tagButtons;
    ItemPack_CraftSytem itemPack;
    BluePrintPack_CraftSystem bluePrintPack;
    InventoryPack_CraftSystem inventoryPack;

    /// <summary>
    /// The value -5 means no tab chosen yet. The first OnClickTag is then never taken as a repeat,
    /// and no earlier tab's sprite is reset.
    /// </summary>
    int chosenTag = -5;

    /// <summary>
    /// The capacity of 3 matches the limit that AddTriedItem enforces.
    /// </summary>
    List<TriedItemsStruct> triedItems = new List<TriedItemsStruct>(3);

    public override void Init() {
        base.Init();
        itemPack = GetComponentInChildren<ItemPack_CraftSytem>(true);
        bluePrintPack = GetComponentInChildren<BluePrintPack_CraftSystem>(true);
        inventoryPack = GetComponentInChildren<InventoryPack_CraftSystem>(true);

        tagButtons[0].onClick.AddListener(() => { OnClickTag(0); });
        tagButtons[1].onClick.AddListener(() => { OnClickTag(1); });

        bluePrintPack.OnClickItemAct = OnClickBluePrint;
        bluePrintPack.Init();

        itemPack.Init();
        itemPack.OnCraftingItem = SuccessfullyCrafting;

        // Both packs receive this same list object, so clearing or editing it here is visible to
        // them.
        itemPack.triedItems = triedItems;
        itemPack.OnRemoveItem = RemoveItems;

        inventoryPack.Init();
        inventoryPack.OnClickItemAct = AddTriedItem;
        inventoryPack.triedItems = triedItems;
    }

    protected override void OpenWindow() {
        base.OpenWindow();
        InitPanel();
    }

    private void InitPanel() {
        itemPack.InitPanel();
        bluePrintPack.InitPanel();
        // On a reopen, chosenTag may already be 0. OnClickTag then returns early, so this clear is
        // what empties the list.
        triedItems.Clear();
        OnClickTag(0, false);
    }

    private void OnClickTag(int index, bool isNeedSound = true) {
        // Clicking the current tab again does nothing, not even the sound.
        if (index == chosenTag) { return; }
        if (chosenTag >= 0) {
            tagButtons[chosenTag].GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[0];
        }
        tagButtons[index].GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[1];

        chosenTag = index;
        if (index == 0) {
            OpenBluePrintPack();
            inventoryPack.gameObject.SetActive(false);
        } else {
            OpenInventoryPack();
            bluePrintPack.gameObject.SetActive(false);
        }
        itemPack.InitPanel();
        if (isNeedSound) {
            Singleton<Sound>.Instance.PlayEffect("点选标签");
        }
    }

    private void OnClickBluePrint(string ID) {
        itemPack.ShowBluePrintItem(ID);
    }

    private void OpenBluePrintPack() {
        triedItems.Clear();
        bluePrintPack.gameObject.SetActive(true);
        bluePrintPack.InitPanel();
    }

    private void OpenInventoryPack() {
        triedItems.Clear();
        inventoryPack.gameObject.SetActive(true);
        inventoryPack.InitPanel();
    }

    private void SuccessfullyCrafting() {
        triedItems.Clear();
        if (inventoryPack.gameObject.activeSelf) {
            inventoryPack.OnCombineButton();
        }
        if (bluePrintPack.gameObject.activeSelf) {
            bluePrintPack.OnCombineButton();
        }
    }

    /// <summary>
    /// Clicks act as a toggle. Clicking an ID already in the list removes it and unmarks its frame.
    /// A new ID is added and marked only while fewer than three are tried.
    /// </summary>
    private void AddTriedItem(string itemID, int indexInInvSlots, int tag) {
        bool alreadyTried = false;
        TriedItemsStruct foundItem = null;

        foreach (var triedItemsStruct in triedItems) {
            if (triedItemsStruct.id == itemID) {
                foundItem = triedItemsStruct;
                alreadyTried = true;
                break;
            }
        }
        if (alreadyTried) {
            triedItems.Remove(foundItem);
            inventoryPack.ChangeFrameviaIndexOfOwnedIndex(indexInInvSlots, false, tag);
        } else {
            if (triedItems.Count >= 3) {
                return;
            }
            triedItems.Add(new TriedItemsStruct(itemID, indexInInvSlots, tag));
            inventoryPack.ChangeFrameviaIndexOfOwnedIndex(indexInInvSlots, true, tag);
        }
        itemPack.RefreshShowedItem();
        // The combine button is enabled only with two or three items picked.
        if (triedItems.Count <= 1) {
            itemPack.SetButtonActive(false);
        } else {
            itemPack.SetButtonActive(true);
        }
    }

    /// <summary>
    /// The index is a position in triedItems. The stored slot index and tab tell the inventory
    /// which frame to unmark.
    /// </summary>
    private void RemoveItems(int index) {
        TriedItemsStruct triedItemsStruct = triedItems[index];
        triedItems.Remove(triedItemsStruct);
        inventoryPack.ChangeFrameviaIndexOfOwnedIndex(triedItemsStruct.indexInInvSlots, false, triedItemsStruct.currentTab);
    }
}
