/*
 * Base for event-driven windows. Init hides the object, subscribes to OpenWindow, and, unless
 * hasClosingButton is off, wires a close button found at Close or BgImage/Close. An OpenWindow
 * event whose argument equals thisWindowType calls OpenWindow, which subclasses extend. Closing
 * sends OnCloseWindow with the window type, plays a sound and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowBase : MonoBase
{
    public enum LocationWindowConnectionType
    {
        None,
        RightPack,
        FullPack,
        NoFunc,
        SubLoc
    }
    
    public bool isNeedLocationWindow = true;
    public LocationWindowConnectionType locationType;

public virtual bool IsNPCChatable => true;
    
    public WindowType thisWindowType;
    public bool hasClosingButton = true;
    protected GameData gd;

    protected Button closeButton;
    public override void Init()
    {
        base.Init();
        gd = Singleton<GameManager>.Instance.GameData;
        // Windows start hidden until an OpenWindow event names their type.
        gameObject.SetActive(false);
        RegisterEvent("OpenWindow");
        if (!hasClosingButton)
            return;

        // Transform's bool conversion tests whether a direct child named Close exists. Otherwise
        // the button is looked up under BgImage.
        if (transform.Find("Close"))
            closeButton = transform.Find("Close").GetComponent<Button>();
        else
            closeButton = transform.Find("BgImage/Close").GetComponent<Button>();
        
        closeButton.onClick.AddListener(OnClickHide);
    }

    public void OnClickHide()
    {
        // Sent before deactivating. TopMostPropertyPanel reacts by sliding back and resetting the
        // game mode.
        SendEvent("OnCloseWindow", thisWindowType);
        Singleton<Sound>.Instance.PlayEffect("关闭窗口");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Empty hooks that subclasses with a function or NPC panel override.
    /// </summary>
    public virtual void OnClickFunctionBtn(){}
    public virtual void OnClickNPCBtn(){}

    protected virtual void OpenWindow() 
    {
        gameObject.SetActive(true);
        Singleton<Sound>.Instance.PlayEffect("打开背包");
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "OpenWindow":
                #region 打开了正确的窗口
                // Every window receives every OpenWindow event, so this check opens only the
                // window whose type matches.
                if ((WindowType) args == thisWindowType)
                {
                    OpenWindow();
                }
                #endregion
                break;

        }
    }
}
