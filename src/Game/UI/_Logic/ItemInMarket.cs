/*
 * Shows one market entry. Initialization caches the name, price, icon, level background and frame
 * references and hooks the frame's click trigger. Show then fills them from a SupplyInfo and keeps
 * its description for GetDes. A click switches the frame to the selected sprite and hands the
 * entry to OnClickThisButton, and UnChooseItem restores the normal frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemInMarket : MonoBehaviour
{
    private Image frameImage;
    private Image itemImage;
    private Image levelBG;
    private Text money;
    private Text itemName;
    private string des;
    
    public SupplyInfo thisItem;
    public Action<ItemInMarket> OnClickThisButton;
    
    public void Initialization()
    {
        // Hardcode
        itemName = transform.Find("DesPack/Name").GetComponent<Text>();
        frameImage = transform.Find("ItemFrame").GetComponent<Image>();
        itemImage = transform.Find("ItemFrame/ItemImage").GetComponent<Image>();
        levelBG = transform.Find("ItemFrame/LevelBG").GetComponent<Image>();
        money = transform.Find("DesPack/Money").GetComponent<Text>();
        frameImage.GetComponent<EventTriggerScriptable>().SetClickAction(OnClickButton);
    }

    public void Show(SupplyInfo item)
    {
        thisItem = item;
        itemName.text = item.Name;
        money.text = thisItem.price.ToString();
        itemImage.sprite = SpriteManager.Instance.GetItemIconImage(item.ID);
        levelBG.sprite = SpriteManager.Instance.GetItemLevelBGColor(item.itemLevel);
        // The description is stored rather than displayed, so a click listener can read it through
        // GetDes.
        des = item.description;
    }

    public string GetDes()
    {
        return des;
    }

    private void OnClickButton()
    {
        frameImage.sprite = SpriteManager.Instance.itemFrameIamges[1];
        OnClickThisButton(this);
        Singleton<Sound>.Instance.PlayEffect("点击物品");
    }

    public void UnChooseItem()
    {
        frameImage.sprite = SpriteManager.Instance.itemFrameIamges[0];
    }
}
