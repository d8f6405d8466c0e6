/*
 * Drives the visible side of a conversation: a typing text box with two portrait slots, plus a
 * choice panel of up to three buttons. InitComponent must run first to find the child objects and
 * wire the buttons. ShowDialog starts typing a line and puts a new speaker on the side that
 * isHighlightLeftImage names, so changing speakers alternate left and right. The speaker is
 * tweened to white and the other portrait is dimmed. EndofText fades both portraits and hides the
 * panel before running its callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class DialogView : MonoBehaviour
{
    /// <summary>
    /// One click callback per choice button; the handlers read the slot at click time, so replacing
    /// an entry changes what that choice does.
    /// </summary>
    public Action[] buttonListener;

    public Transform ChoosePack;

    private DialogPanelPack dialogPanelPack;

    private Transform CharFigurePack;

    private Button[] buttons;

    private Text chooseTitle;

    private Image leftImage;

    private Image rightImage;

    /// <summary>
    /// Side the next new speaker takes; flipped after each change of speaker and reset to left by
    /// narration and EndofText.
    /// </summary>
    private bool isHighlightLeftImage;

    private Color halfAlphaColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    public void ShowDialog(int charIndex, string dialog)
    {
        
        if (dialogPanelPack.gameObject.activeSelf == false)
        {
            dialogPanelPack.gameObject.SetActive(true);
        }

        Sprite charFigure = null;


        // 开始打字
        StartTypingDialog(dialog);


        //显示人物\旁白
        if(charIndex<0) // 旁白
        {
            // A negative charIndex is narration: no name and no portraits, and the next speaker
            // starts again on the left.
            dialogPanelPack.ClearNameShow();
            rightImage.gameObject.SetActive(false);
            leftImage.gameObject.SetActive(false);
            isHighlightLeftImage = true;
            return;
        }

        // 设置人物名
        var charName = ((CharName) charIndex).ToString();

        // 抓图
        if (SpriteManager.Instance != null)
        {
            // charFigure stays null without a SpriteManager instance, so the portrait's sprite is
            // then cleared.
            charFigure = SpriteManager.Instance.GetCharChatFig(charIndex);
        }


        // 与现存相同
        if (isHighlightLeftImage)
        {
            // The last speaker took the right side, so a match with the right name means the same
            // character speaks again. Trace from an empty panel: A goes left, B goes right, B
            // again is skipped, then C replaces A on the left while B dims.
            if (rightImage.gameObject.activeSelf && dialogPanelPack.GetName(false) == charName)
            {
                // 同一个人说话， 无变化
            }
            else if (leftImage.gameObject.activeSelf == false)
            {
                // 没有左侧显示
                UpdateImageandName(charFigure, isHighlightLeftImage, charName);
                leftImage.gameObject.SetActive(true);
                // Set after the tween is started so the newly shown portrait begins dimmed and
                // rises toward white.
                leftImage.color = halfAlphaColor;

                // 轮转
                isHighlightLeftImage = !isHighlightLeftImage;
            }
            else
            {
                // 两人都显示， 高亮新的人
                UpdateImageandName(charFigure, isHighlightLeftImage, charName);

                // 轮转
                isHighlightLeftImage = !isHighlightLeftImage;
            }
        }
        else // highlight右图
        {
            // Mirror of the left case.
            if (leftImage.gameObject.activeSelf && dialogPanelPack.GetName(true) == charName)
            {
                // 同一个人说话， 无变化
            }
            else if (rightImage.gameObject.activeSelf == false)
            {
                // 没有右侧显示
                UpdateImageandName(charFigure, isHighlightLeftImage, charName);
                rightImage.gameObject.SetActive(true);
                rightImage.color = halfAlphaColor;

                // 轮转
                isHighlightLeftImage = !isHighlightLeftImage;
            }
            else
            {
                // 两人都显示， 高亮新的人
                UpdateImageandName(charFigure, isHighlightLeftImage, charName);

                // 轮转
                isHighlightLeftImage = !isHighlightLeftImage;
            }
        }
    }

    public void InitComponent()
    {
        // 对话框
        dialogPanelPack = transform.Find("TalkPanelPack").GetComponent<DialogPanelPack>();
        dialogPanelPack.Init();

        // 选择框
        ChoosePack = transform.Find("ChoosePanelPack");
        chooseTitle = ChoosePack.Find("Title").GetComponent<Text>();

        // 整个对话面板的按钮
        buttons = GetComponentsInChildren<Button>(true);

        // find Char图片
        leftImage = dialogPanelPack.transform.Find("LeftImage").GetComponent<Image>();
        rightImage = dialogPanelPack.transform.Find("RightImage").GetComponent<Image>();

        // 隐藏
        this.leftImage.gameObject.SetActive(false);
        this.rightImage.gameObject.SetActive(false);
        isHighlightLeftImage = true;


        // 预设三个监听器
        buttonListener = new Action[3];
        for (int i = 0; i < 3; i++)
        {
            // Copied per iteration because all closures share the for variable; capturing i would
            // make every button read slot 3.
            int index = i;
            // The first three buttons found, inactive ones included, are treated as the choice
            // buttons in hierarchy order.
            buttons[i].onClick.AddListener(() => { buttonListener[index](); });
        }
        
        // 最后先隐藏选择框
        ChoosePack.gameObject.SetActive(false);
    }

    // 调用UI 开始打字
    private void StartTypingDialog(string s)
    {
        dialogPanelPack.StartTypingDialog(s);
    }

    public void CompleteTypingDialog()
    {
        dialogPanelPack.ShowAllContent();
    }

    public bool isFinishTyping()
    {
        return dialogPanelPack.IsFinishTyping();
    }

    public void FinishTalking()
    {
        // Hides both portraits at once, with no fade, leaving the panel and the side flag
        // unchanged.
        leftImage.gameObject.SetActive(false);
        rightImage.gameObject.SetActive(false);
    }


    /// <summary>
    /// The chosen side gets the sprite and tweens to white over half a second, the other tweens to
    /// the dim color, and that side's name label is updated.
    /// </summary>
    private void UpdateImageandName(Sprite s, bool isLeft, string name)
    {
        if (isLeft)
        {
            // 左图 highlight, 右图 淡化
            leftImage.DOColor(Color.white, 0.5f);
            leftImage.sprite = s;

            rightImage.DOColor(halfAlphaColor, 0.5f);
        }
        else
        {
            // 右图 highlight, 左图 淡化
            rightImage.DOColor(Color.white, 0.5f);
            rightImage.sprite = s;

            leftImage.DOColor(halfAlphaColor, 0.5f);
        }

        // 更新名字
        dialogPanelPack.UpdateCharName(name, isLeft);
    }

    public void EndofText(Action action)
    {
        // 淡化两侧面板
        leftImage.DOFade(0, 0.5f).OnComplete(() => { leftImage.gameObject.SetActive(false); });
        // Only the right fade's completion resets the side flag, hides the panel and runs action,
        // so action fires once, about half a second later; the name is cleared at once.
        rightImage.DOFade(0, 0.5f).OnComplete(() =>
        {
            rightImage.gameObject.SetActive(false);
            isHighlightLeftImage = true;
            dialogPanelPack.gameObject.SetActive(false);
            action();
        });


        dialogPanelPack.ClearNameShow();
    }

    /// <summary>
    /// Entries past the third are not shown, and unused buttons are hidden; two entries show
    /// buttons 0 and 1 and hide 2.
    /// </summary>
    public void UpdateChoosePanel(string title, List<string> choseText)
    {
        // 淡化两侧面板
        leftImage.DOColor(halfAlphaColor, 0.5f);
        rightImage.DOColor(halfAlphaColor, 0.5f);

        // highlight 选择面板
        ChoosePack.gameObject.SetActive(true);

        // 更新UI 题目 & 选项
        chooseTitle.text = title;

        // 最多只允许3个选项
        for (int i = 0; i < 3; i++)
        {
            if (i < choseText.Count)
            {
                buttons[i].gameObject.SetActive(true);
                buttons[i].GetComponentInChildren<Text>().text = choseText[i];
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
    }
}
