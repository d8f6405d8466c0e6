/*
 * Announces itself with OpenLocationWindow on opening and keeps its FullPack child hidden until
 * the function button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowBase_FullPack : WindowBase
{
    protected Transform fullPack;

    public override void Init()
    {
        base.Init();
        fullPack = transform.Find("FullPack");
    }

    protected override void OpenWindow()
    {
        base.OpenWindow();
        SendEvent("OpenLocationWindow", this);
        ClosePack();
    }

    public override void OnClickFunctionBtn()
    {
        fullPack.gameObject.SetActive(true);
    }

    public void ClosePack()
    {
        fullPack.gameObject.SetActive(false);
    }
}
