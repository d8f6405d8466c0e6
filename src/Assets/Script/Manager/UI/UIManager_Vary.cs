/*
 * Init sets up the child UI in a fixed order: plot talk, top properties panel, black screen (which
 * sets BlackScreenCtrl.Instance), the scene's VFXManager, every WindowBase child, then
 * LocationNPCWindow.
 */
using UnityEngine;

/// <summary>
/// 行走和战斗两个场景共有的UiManager
/// </summary>
public class UIManager_Vary : MonoBase
{
    private TopMostPropertyPanel topMostPanel;
    private PlotTalk plotTalkSystem;

    public override void Init()
    {
        base.Init();

        plotTalkSystem = GetComponentInChildren<PlotTalk>(true);
        plotTalkSystem.Init();

        topMostPanel = transform.Find("TopMostProperties").GetComponent<TopMostPropertyPanel>();
        topMostPanel.Init();

        //黑屏控制
        GetComponentInChildren<BlackScreenCtrl>(true).Init();

        // FindObjectOfType searches the whole scene, not just children.
        FindObjectOfType<VFXManager>().Init();

        //初始所有的窗口
        InitWindows();

    }

    private void InitWindows()
    {
        // true includes inactive windows so hidden ones are initialised too.
        WindowBase[] windows = GetComponentsInChildren<WindowBase>(true);
        foreach(var window in windows)
        {
            window.Init();
        }
        //NPCWindow才需要额外的初始化
        transform.GetComponentInChildren<LocationNPCWindow>(true).Init();
    }

}
