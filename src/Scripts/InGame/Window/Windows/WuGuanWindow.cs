/*
 * Runs a training window in which one action point and a fixed hunger cost raise maximum Tili by a
 * random amount. Opening resets the progress bar and text colours and shows the current values. A
 * training step changes GameData at once, then plays a 1.5-second progress fill with colour fades.
 * Both buttons stay disabled until the fill completes, and only then are update events sent to
 * other listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WuGuanWindow : WindowBase_RightPackLoction
{
    #region//value
    //top text
    private Image progressBarFill;
    private Text progressText;

    //value text
    private Text actionText;
    private Text hungerText;
    private Text maxTiliText;

    //funtion btn
    private Button xiuLianButton;

    public override bool IsNPCChatable
    {
        get
        {
            return false;
        }
    }
    #endregion
    #region//mono function

    public override void Init()
    {
        base.Init();
        //取得节点
        progressBarFill = rightPack.transform.Find("ProgressPack/ProgressFill").GetComponent<Image>();
        progressText = rightPack.transform.Find("ProgressPack/ProgressDes").GetComponent<Text>();

        xiuLianButton = rightPack.transform.Find("ButtonPack/FunctionBtn").GetComponent<Button>();
        xiuLianButton.onClick.AddListener(Train);

        actionText = rightPack.transform.Find("ActionText/Value").GetComponent<Text>();
        hungerText = rightPack.transform.Find("HungerText/Value").GetComponent<Text>();
        maxTiliText = rightPack.transform.Find("TiliText/Value").GetComponent<Text>();
    }
    #endregion

    #region//Function

    protected override void OpenWindow()
    {
        base.OpenWindow();
        progressBarFill.fillAmount = 0;
        progressText.gameObject.SetActive(false);
        actionText.color = hungerText.color = maxTiliText.color = StaticData.defaultFontColor;
        UpdateValueText();
    }

    void Train()
    {
        if (gd.CurrentAction <= 0)
        {
            //行动力不足
            WarningMsgManager.Instance.ShowMsg("行动力不足", WarningColor.Red);
            return;
        }

        // Hunger must be strictly above the cost, so hunger equal to the cost is refused as well.
        if (gd.Hunger <= StaticData.TrainHungerCost)
        {
            //饱腹不足
            WarningMsgManager.Instance.ShowMsg("饱腹值太低", WarningColor.Red);
            return;
        }

        gd.UseActionPoint();
        // The integer overload of Random.Range excludes its upper bound, so the gain is 1, 2 or 3.
        gd.ChangeMaxTili(UnityEngine.Random.Range(1, 4));
        gd.ChangeHunger(-StaticData.TrainHungerCost);

        // Disabling the close button keeps the window open until the tween's completion callback
        // re-enables both buttons.
        xiuLianButton.interactable = closeButton.interactable = false;
        progressBarFill.fillAmount = 0;

        progressText.gameObject.SetActive(true);
        UpdateValueText();
        // The spent values flash red and the raised value flashes green, then each fades back to
        // the default colour over one second.
        actionText.color = hungerText.color = Color.red;
        maxTiliText.color = Color.green;

        actionText.DOColor(StaticData.defaultFontColor, 1f).SetEase(Ease.InQuint);
        hungerText.DOColor(StaticData.defaultFontColor, 1f).SetEase(Ease.InQuint);
        maxTiliText.DOColor(StaticData.defaultFontColor, 1f).SetEase(Ease.InQuint);

        progressBarFill.DOFillAmount(1, 1.5f).OnComplete(() =>
        {
            xiuLianButton.interactable = closeButton.interactable = true;
            progressText.gameObject.SetActive(false);

            // Other views are told to refresh only after the animation, although the data already
            // changed before it started.
            SendEvent("OnUpdateTili");
            SendEvent("OnUpdateHunger");
            SendEvent("OnUpdateActionValue");
        });

    }

    void UpdateValueText()
    {
        maxTiliText.text = gd.MaxTili.ToString();
        hungerText.text = gd.Hunger.ToString();
        actionText.text = gd.CurrentAction.ToString();
    }
    #endregion
}
