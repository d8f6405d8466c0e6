/*
 * Opens like WindowBase, then sends OpenLocationWindow with itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowBase_NoFunction : WindowBase
{
    public string hintStr;

    protected override void OpenWindow()
    {
        base.OpenWindow();
        SendEvent("OpenLocationWindow", this);
    }
}
