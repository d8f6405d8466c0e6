/*
 * Drives one inventory slot. Init looks up the child images and texts and hooks the frame's click
 * trigger. After that, SetItem(ItemBase, int) fills the slot with an item's icon, name, level
 * background and count, SetItem(int, bool) refreshes only the count and frame of the item already
 * held, and SetToEmpty clears the slot and disables clicks. Clicking the slot switches a filled
 * slot's frame to the selected sprite and passes the slot to OnClickThisButton, and UnChooseItem
 * puts the frame back. Init must run before any other call, because every method uses the
 * references it caches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ItemInInventory : MonoBehaviour
{
    private Image frameImage;
    private Image itemImage;
    private Image itemBackGroundImage;
    private Text itemNumber;
    private Text itemName;
    private SpriteManager spriteManager;
        
    public Action<ItemInInventory> OnClickThisButton;
    /// <summary>
    /// Set by SetToEmpty and cleared by SetItem(ItemBase, int). While it is true, a click does not
    /// switch the frame to the selected sprite.
    /// </summary>
    public bool isEmpty = false;
    private ItemBase thisItem;

    private EventTriggerScriptable _eventTriggerScriptable;
        
    public ItemBase ThisItem
    {
        get { return thisItem; }
    }

    public void Init()
    {
        frameImage = transform.Find("ItemFrame").GetComponent<Image>();
        itemImage = frameImage.transform.Find("ItemImage").GetComponent<Image>();

        itemBackGroundImage = frameImage.transform.Find("BackGroundColor").GetComponent<Image>();
        
        itemNumber = transform.Find("Numbers").GetComponent<Text>();
        spriteManager = SpriteManager.Instance;

        itemName = transform.Find("ItemName").GetComponent<Text>();

        _eventTriggerScriptable = frameImage.GetComponent<EventTriggerScriptable>();
        _eventTriggerScriptable.SetClickAction(OnClickButton);
    }

    public void SetToEmpty()
    {
        itemImage.sprite = spriteManager.Blank;
        itemNumber.text = string.Empty;
        itemName.text = string.Empty;
        frameImage.sprite = spriteManager.itemFrameIamges[0];
        itemBackGroundImage.sprite = spriteManager.Blank;
        isEmpty = true;
        thisItem = null;

        // Disabling the trigger stops clicks on an empty slot. Both SetItem overloads turn it back
        // on.
        _eventTriggerScriptable.enabled = false;
    }

    /// <summary>
    /// 暂时不需要传itembase进来
    /// </summary>
    public void SetItem(int Numbers, bool isNeedToResetFrame = true)
    {
        if (thisItem == null)
        {
            Debug.LogError("item should not be null use another setitem instead");
        }
        _eventTriggerScriptable.enabled = true;
        // A count of 1 shows no number, so only stacks show a figure. For example, 3 shows "3" and
        // 1 shows nothing.
        if (Numbers == 1)
            itemNumber.text = string.Empty;
        else
            itemNumber.text = Numbers.ToString();

        // Passing false keeps the current frame sprite, so a selected frame stays highlighted
        // while only its count changes.
        if(isNeedToResetFrame)
        frameImage.sprite = spriteManager.itemFrameIamges[0];
            
        // Fades the icon to full alpha over 0.5 seconds. If it is already opaque, nothing visibly
        // changes.
        itemImage.DOFade(1, 0.5f);
    }
        
    public void SetItem(ItemBase _thisItem, int Numbers)
    {
        isEmpty = false;
        thisItem = _thisItem;
        // Turns clicks back on after SetToEmpty. The icon choice below takes a MiJi item's icon
        // from MiJiIcon by level, with level 1 at index 0, and takes any other item's icon by ID.
        _eventTriggerScriptable.enabled = true;
        // hardcode
        if (thisItem.type == ItemType.MiJi)
            itemImage.sprite = spriteManager.MiJiIcon[((int) thisItem.itemLevel) - 1];
            else
        itemImage.sprite = spriteManager.GetItemIconImage(thisItem.ID); 
                
        // The icon starts fully transparent and is faded in below, so each newly assigned item
        // appears over half a second.
        itemImage.color = new Color(1, 1, 1, 0);
        itemName.text = thisItem.Name;
        itemBackGroundImage.sprite = spriteManager.GetItemLevelBGColor(thisItem.itemLevel);

        if (Numbers == 1)
            itemNumber.text = string.Empty;
        else
            itemNumber.text = Numbers.ToString();
        
        frameImage.sprite = spriteManager.itemFrameIamges[0];
        itemImage.DOFade(1, 0.5f);
    }

    private void OnClickButton()
    {
        // The selected frame is shown only when the slot holds an item. The callback and the sound
        // run either way.
        if (!isEmpty)
            frameImage.sprite = spriteManager.itemFrameIamges[1];
        OnClickThisButton(this);
        Singleton<Sound>.Instance.PlayEffect("点击物品");
    }

    public void UnChooseItem()
    {
        // Restores frame sprite index 0 of itemFrameIamges. OnClickButton uses index 1 for the
        // selected state.
        frameImage.sprite = spriteManager.itemFrameIamges[0];
    }
}
