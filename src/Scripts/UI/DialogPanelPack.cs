/*
 * Drives the dialogue panel: two name labels and a content text that is typed out. Init finds the
 * children by path and must run before the other methods. StartTypingDialog shows the panel and
 * hands the text to the AnimationBase singleton, which is also queried and told to skip typing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogPanelPack : MonoBehaviour
{
    private Text leftName;
    private Text rightName;
    private Text dialog;
    private RectTransform ContentBoxTrans;
    private float heightOfDialogBox;
    private float initYPosition;

    Color halfAlphaWhiteColor = new Color(1, 1, 1, 0.3f);

    /// <summary>
    /// Stores the text's starting Y so each new dialog can move back to it. The panel starts hidden
    /// with empty names.
    /// </summary>
    public void Init()
    {
        leftName = transform.Find("NameHolderLeft").GetComponentInChildren<Text>();
        rightName = transform.Find("NameHolderRight").GetComponentInChildren<Text>();
        dialog = transform.Find("TalkBox/TalkMask/ContentText").GetComponent<Text>();
        ContentBoxTrans = dialog.GetComponent<RectTransform>();
        initYPosition = ContentBoxTrans.localPosition.y;
        gameObject.SetActive(false);
        ClearNameShow();
    }

    public void StartTypingDialog(string dialogContent)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Moves the content back to its starting Y, undoing any offset left by the previous
        // dialog.
        ContentBoxTrans.localPosition = new Vector2(0, initYPosition);
        dialog.text = string.Empty;
        Singleton<AnimationBase>.Instance.TypeString(dialog, dialogContent);
        StartCoroutine(CheckFinish());
    }

    ///<summary>
    ///全部展示出来
    ///</summary>
    public void ShowAllContent()
    {
        StartCoroutine(ShowAllContentCo());
    }

    IEnumerator ShowAllContentCo()
    {
        Singleton<AnimationBase>.Instance.InstanceFinishTyping(dialog);
        yield return null;
        ShowFinishHint();
    }

    /// <summary>
    /// Waits one frame after typing starts before calling ShowFinishHint.
    /// </summary>
    IEnumerator CheckFinish()
    {
        yield return null;
        ShowFinishHint();
    }

    public bool IsFinishTyping()
    {
        return Singleton<AnimationBase>.Instance.IsFinishedTyping(dialog);
    }

    public void ShowFinishHint()
    {
    }

    /// <summary>
    /// The speaking side is shown in white and the other side dimmed to 0.3 alpha. A null or empty
    /// name changes nothing and keeps the previous highlight.
    /// </summary>
    public void UpdateCharName(string charName, bool isLeft)
    {
        if (string.IsNullOrEmpty(charName))
        {
            return;
        }

        if (isLeft)
        {
            rightName.color = halfAlphaWhiteColor;
            leftName.color = Color.white;
            leftName.text = charName;
        }
        else
        {
            leftName.color = halfAlphaWhiteColor;
            rightName.color = Color.white;
            rightName.text = charName;
        }
    }

    ///<summary>
    ///获取左右方姓名
    ///</summary>
    public string GetName(bool isLeft)
    {
        return isLeft ? leftName.text : rightName.text;
    }

    ///<summary>
    ///清除左右方姓名
    ///</summary>
    public void ClearNameShow()
    {
        leftName.text = rightName.text = string.Empty;
    }
}
