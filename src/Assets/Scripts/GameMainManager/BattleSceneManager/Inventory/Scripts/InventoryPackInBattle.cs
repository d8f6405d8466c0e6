/*
 * Wires up the in-battle inventory: Init finds the toggle button and the inventory window among
 * this object's children, initialises the window with the shared battle info, and starts with the
 * button visible and the window hidden. Clicking the button opens the window if it is hidden and
 * closes it if it is showing. Init must run before any other method, because all of them use the
 * references it caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryPackInBattle : MonoBehaviour
{
    private Button inventoryButton;
    private InventoryWindowInBattle inventoryWindow;
    
    /// <summary>
    /// Children are looked up by name, so renaming "InventoryButton" or "InBattleInventoryWindow"
    /// breaks this lookup. The listener is added on every call, so calling Init twice makes each
    /// click toggle the window twice.
    /// </summary>
    public void Init (SharedInfoInBattle _shareinfo)
    {
        inventoryButton = transform.Find("InventoryButton").GetComponent<Button>();
        inventoryWindow = transform.Find("InBattleInventoryWindow").GetComponent<InventoryWindowInBattle>();
        inventoryWindow.Init(_shareinfo);
        gameObject.SetActive(true);
        inventoryButton.gameObject.SetActive(true);
        inventoryWindow.gameObject.SetActive(false);
        inventoryButton.onClick.AddListener(OnClickButton);
    }

    public void ShowOrHideButton(bool isShow)
    {
        inventoryButton.gameObject.SetActive(isShow);   
    }
    

    public void OnClickButton()
    {
        // The window's own active flag is the only open or closed state; nothing else is tracked
        // here.
        if (inventoryWindow.gameObject.activeSelf)
        {
            inventoryWindow.OnClickHide();
        }
        else
        {
            inventoryWindow.OpenWindow();
        }    
    }
    
    /// <summary>
    /// Hides both the window and the button. They come back only through ShowOrHideButton or
    /// another Init.
    /// </summary>
    public void Reset()
    {
        inventoryWindow.gameObject.SetActive(false);
        inventoryButton.gameObject.SetActive(false);
    }
    
    
}
