/*
 * Runs the crafting bench: three ingredient slots, a result area and a craft button.
 * ShowBluePrintItem previews one recipe's materials, covering those the player does not own, and
 * enables crafting only if all are owned. Otherwise the bench works from triedItems, a list this
 * class reads but never fills; removals go out through OnRemoveItem. OnClickCraftingButton either
 * crafts the previewed recipe or searches the food and then the medicine tables for a recipe that
 * triedItems covers. When nothing matches it briefly shows a cross. A craft records the recipe,
 * adds one result, removes one of each material and fires OnCraftingItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class ItemPack_CraftSytem : MonoBehaviour
{
    public Image targetItemImage, targetBackGround;
    public Text targetName;
    /// <summary>
    /// These four arrays run in parallel per ingredient slot, and the code indexes them 0 to 2.
    /// </summary>
    public Image[] images;
    public Image[] imageCover;
    public Image[] backGroundImage;
    public Text[] itemNames;

    public Button craftingButton;
    public Text craftingButtonText;
    public Sprite crossingImg;

    private GameData gameData;
    private SupplyInfo targetItem;
    public Action OnCraftingItem;
    /// <summary>
    /// Receives the slot index to remove; this class rereads triedItems only after the callback
    /// returns.
    /// </summary>
    public Action<int> OnRemoveItem;
    private Text desText;

    public List<TriedItemsStruct> triedItems = new List<TriedItemsStruct>(3);
    /// <summary>
    /// True only after a preview whose materials are all owned; it makes the craft button craft
    /// targetItem directly instead of searching.
    /// </summary>
    private bool correntCombination = true;
    /// <summary>
    /// Kept so a new failed match can stop the running cross and restart its 0.5 s display.
    /// </summary>
    private Coroutine crossCo;

    public void Init()
    {
        gameData = GameManager.Instance.GameData;
        desText = transform.Find("DesPanel").GetComponentInChildren<Text>(true);
    }

    public void InitPanel()
    {
        ClearCraftingItems();
        ClearTargetItem();
        // No recipe is previewed, so the craft button falls back to matching triedItems.
        correntCombination = false;
    }

    public void ShowBluePrintItem(string id)// this is just a display
    {
        ClearTargetItem();
        targetItem = DataBaseAccess.GetSupply(id);
        desText.text = targetItem.description;
        // Counts the filled slots, so the loop below can blank the rest.
        int i = 0;
        bool correctCraftingCombination = true;

        //craftingMat is a list contains ids
        foreach (string craftingMatID in targetItem.craftingMat)
        {
            images[i].sprite = SpriteManager.Instance.GetItemIconImage(craftingMatID);
            backGroundImage[i].color = images[i].color = StaticData.Alpha0Color;

            images[i].DOFade(1, 0.5f);
            backGroundImage[i].DOFade(1, 0.5f);

            // A missing material shows its cover fading to 0.4 alpha; an owned one hides the cover
            // and resets it to transparent red, so a later fade starts from zero.
            if (!gameData.OwnedItems.ContainsKey(craftingMatID))
            {
                correctCraftingCombination = false;
                if (!imageCover[i].gameObject.activeSelf)
                    imageCover[i].gameObject.SetActive(true);
                imageCover[i].DOFade(0.4f, 0.5f);
            }
            else
            {
                if (imageCover[i].gameObject.activeSelf)
                    imageCover[i].gameObject.SetActive(false);
                imageCover[i].color = StaticData.Alpha0Color_Red;
            }

            ItemBase ib = DataBaseAccess.GetSupply(craftingMatID);
            backGroundImage[i].sprite = SpriteManager.Instance.GetItemLevelBGColor(ib.itemLevel);
            itemNames[i].text = ib.Name;
            i++;
        }

        // Slots past the recipe's material count are blanked; for example, a two-material recipe
        // clears slot 2 only.
        for (int j = i; j < 3; j++)
        {
            images[j].sprite = SpriteManager.Instance.Blank;
            backGroundImage[j].sprite = SpriteManager.Instance.Blank;

            itemNames[j].text = string.Empty;
            if (imageCover[j].gameObject.activeSelf)
                imageCover[j].gameObject.SetActive(false);
        }

        // The craft button is usable only when every material is owned, and dims to half alpha
        // otherwise.
        if (correctCraftingCombination)
        {
            craftingButtonText.DOFade(1, 0.5f);
            correntCombination = true;
            craftingButton.interactable = true;
        }
        else
        {
            craftingButtonText.DOFade(0.5f, 0.5f);
            correntCombination = false;
            craftingButton.interactable = false;
        }
    }

    public void SetButtonActive(bool isActive)
    {
        craftingButton.interactable = isActive;
        craftingButtonText.DOFade(isActive ? 1 : 0.5f, 0.5f);
    }

    public void OnClickCraftingButton()
    {
        if (correntCombination)
            SuccesfullyCraftingItem();
        else//匹配
        {

            // Matching needs at least two tried items; with fewer the click does nothing.
            if (triedItems.Count <= 1)
                return;

            //食物先
            foreach (KeyValuePair<string, SupplyInfo> pair in DataBaseAccess.AllFood)//食物列表：
            {
                //pair.value.craftingMat 所需要检定的食物种类 //食物列表所需要的化学品
                //create a copy
                List<string> unProvideIDs = new List<string>();
                // Builds a copy, so striking off matched IDs does not change the recipe data.
                foreach (string matID in pair.Value.craftingMat)
                {
                    unProvideIDs.Add(matID);
                }

                // Skips recipes that need fewer materials than were tried, for example 3 tried
                // items against a 2-material recipe.
                if (triedItems.Count > unProvideIDs.Count)
                    continue;

                // Each tried item strikes off one occurrence. Recipe [A,B,C] with tried [A,B]
                // leaves C, so there is no match. Tried [C,A,B] leaves nothing, so it matches in
                // any order.
                foreach (TriedItemsStruct triedItem in triedItems)
                {
                    //遍历commbination list
                    if (unProvideIDs.Contains(triedItem.id)) //遍历的物品和食物列表所需要的物品
                        unProvideIDs.Remove(triedItem.id);
                }

                // The first full match wins, and food is checked before any medicine.
                if (unProvideIDs.Count == 0)//Can match
                {
                    targetItem = pair.Value;
                    SuccesfullyCraftingItem();
                    return;
                }
            }

            // Same matching rule as the food loop, reached only if no food recipe matched.
            foreach (KeyValuePair<string, SupplyInfo> pair in DataBaseAccess.AllMedis)
            {
                //create a copy
                List<string> unProvideIDs = new List<string>();
                foreach (string matID in pair.Value.craftingMat)
                {
                    unProvideIDs.Add(matID);
                }

                if (triedItems.Count > unProvideIDs.Count)
                    continue;

                foreach (TriedItemsStruct triedItem in triedItems)
                {
                    if (unProvideIDs.Contains(triedItem.id))
                        unProvideIDs.Remove(triedItem.id);
                }

                if (unProvideIDs.Count == 0)//Can match
                {
                    targetItem = pair.Value;
                    SuccesfullyCraftingItem();
                    return;
                }
            }
            // Nothing matched, so the cross is shown briefly and the tried items stay as they are.
            if (crossCo != null) StopCoroutine(crossCo);
            crossCo = StartCoroutine(ShowUnCorretCombination());
        }
    }

    public void OnClickItem(int index)
    {
        // Clicks on slots beyond the tried items are ignored.
        if (triedItems.Count <= index)
            return;

        OnRemoveItem(index);
        RefreshShowedItem();

        // After removal the button is usable only if two or more items remain, the minimum for
        // matching.
        if (triedItems.Count <= 1)
            SetButtonActive(false);
        else
            SetButtonActive(true);
    }

    IEnumerator ShowUnCorretCombination()
    {
        targetItemImage.sprite = crossingImg;
        yield return new WaitForSeconds(0.5f);
        targetItemImage.sprite = SpriteManager.Instance.Blank;
    }

    public void SuccesfullyCraftingItem()
    {
        gameData.AddRecipe(targetItem.ID);
        // Started before targetItem is set to null below: the coroutine reads targetItem before
        // its first yield, which runs straight away inside StartCoroutine.
        StartCoroutine(ShowSuccesfulCombination());
        craftingButtonText.DOFade(0.5f, 0.5f);
        craftingButton.interactable = false;
        gameData.GetItem(targetItem.ID, 1, true);
        WarningMsgManager.Instance.ShowMsg("获得物品： " + targetItem.Name, WarningColor.white);
        // Removes one of each material the recipe lists, not the entries of triedItems.
        foreach (string itemsID in targetItem.craftingMat)
        {
            gameData.RemoveItem(itemsID, 1);
        }
        ClearCraftingItems();
        // Clearing these returns the button to matching mode until another preview is shown.
        this.targetItem = null;
        this.correntCombination = false;
        OnCraftingItem?.Invoke();
    }
    IEnumerator ShowSuccesfulCombination()
    {
        // Shows the result's icon, level background and name for 1.5 s, then blanks them.
        targetItemImage.sprite = SpriteManager.Instance.GetItemIconImage(targetItem.ID);
        targetBackGround.sprite = SpriteManager.Instance.GetItemLevelBGColor(targetItem.itemLevel);
        targetName.text = targetItem.Name;
        yield return new WaitForSeconds(1.5f);
        targetItemImage.sprite = targetBackGround.sprite = SpriteManager.Instance.Blank;
        targetName.text = string.Empty;
    }

    /// <summary>
    /// Draws triedItems into the three slots in list order and blanks unused slots; covers are
    /// hidden because these slots show no missing materials.
    /// </summary>
    public void RefreshShowedItem()
    {
        for (int i = 0; i < 3; i++)
        {
            if (i < triedItems.Count)
            {
                //change the sprite material and something
                images[i].sprite = SpriteManager.Instance.GetItemIconImage(triedItems[i].id);
                backGroundImage[i].color = images[i].color = StaticData.Alpha0Color;

                images[i].DOFade(1, 0.5f);
                backGroundImage[i].DOFade(1, 0.5f);//needed this extra
                if (imageCover[i].gameObject.activeSelf)
                    imageCover[i].gameObject.SetActive(false);
                imageCover[i].color = StaticData.Alpha0Color_Red;


                ItemBase ib = DataBaseAccess.GetSupply(triedItems[i].id);
                backGroundImage[i].sprite = SpriteManager.Instance.GetItemLevelBGColor(ib.itemLevel);
                itemNames[i].text = ib.Name;
            }
            else
            {
                images[i].sprite = backGroundImage[i].sprite = SpriteManager.Instance.Blank;
                itemNames[i].text = string.Empty;
                if (imageCover[i].gameObject.activeSelf)
                    imageCover[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Blanks every ingredient slot and the description. Covers are reset to transparent red so
    /// their next fade starts from zero.
    /// </summary>
    private void ClearCraftingItems()
    {
        foreach (Image cover in imageCover)
        {
            if (cover.gameObject.activeSelf)
                cover.gameObject.SetActive(false);
            cover.color = StaticData.Alpha0Color_Red;
        }
        foreach (Image image in images)
        {
            image.sprite = SpriteManager.Instance.Blank;
        }

        foreach (Text nameText in itemNames)
        {
            nameText.text = string.Empty;
        }

        foreach (Image bg in backGroundImage)
        {
            bg.sprite = SpriteManager.Instance.Blank;
        }
        desText.text = string.Empty;
    }
    private void ClearTargetItem()
    {
        targetItemImage.sprite = targetBackGround.sprite = SpriteManager.Instance.Blank;
        targetName.text = string.Empty;
        // Dropping targetItem means only a new preview or a successful match sets it again.
        targetItem = null;
    }
}
