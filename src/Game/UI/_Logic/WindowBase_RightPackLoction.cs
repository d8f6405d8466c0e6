/*
 * Like the full-pack window but uses a RightPanel child. The panel is hidden on opening and by the
 * NPC button, and shown by the function button.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowBase_RightPackLoction : WindowBase
{
    protected Transform rightPack;

    public override void Init()
    {
        base.Init();
        rightPack = transform.Find("RightPanel");
    }

    protected override void OpenWindow()
    {
        base.OpenWindow();
        SendEvent("OpenLocationWindow", this);
        ClosePack();
    }

    public override void OnClickFunctionBtn()
    {
        rightPack.gameObject.SetActive(true);
    }

    public override void OnClickNPCBtn()
    {
        ClosePack();
    }

    public void ClosePack()
    {
        rightPack.gameObject.SetActive(false);
    }
}
