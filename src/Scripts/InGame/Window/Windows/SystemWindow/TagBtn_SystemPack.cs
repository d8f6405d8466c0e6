/*
 * Wraps one system-window tab. A click plays the tab sound and passes this button to the callback
 * set in Init. ChooseOrUnChooseBtn swaps both the background and the text image between index 0
 * (normal) and index 1 (chosen). Init must run before the other methods, since it finds both
 * images.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class TagBtn_SystemPack : MonoBehaviour
{
    #region //value
    //bg
    public Sprite[] tagBgSprites;
    public Sprite[] btnTextSprites;

    //btn text
    Image btnBg;
    Image btnTextImg;

    //Click eventScript
    public Action<TagBtn_SystemPack> OnClickBtnAct;
    public int index;
    #endregion

    #region //Function

    public void Init(Action<TagBtn_SystemPack> action)
    {
        EventTriggerScriptable eventTriggerScript = GetComponent<EventTriggerScriptable>();
        eventTriggerScript.SetClickAction(OnClickBtn);
        OnClickBtnAct = action;
        btnBg = GetComponent<Image>();
        btnTextImg = transform.Find("BtnTextImg").GetComponent<Image>();
    }

    void OnClickBtn()
    {
        Singleton<Sound>.Instance.PlayEffect("点选标签");
        OnClickBtnAct(this);
    }

    public void ChooseOrUnChooseBtn(bool isChosen = true)
    {
        btnBg.sprite = tagBgSprites[isChosen ? 1 : 0];
        btnTextImg.sprite = btnTextSprites[isChosen ? 1 : 0];
    }
    #endregion
}
