/*
 * A training spot. Pressing train spends one action point and TrainHungerCost hunger to raise max
 * Neili by 1 to 3. The values change and the texts refresh at once, with costs flashed red and the
 * gain green before they fade back. The buttons stay locked until a 1.5 s progress fill ends, and
 * then events announce the new Neili, action and hunger.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HanTanWindow : WindowBase_RightPackLoction {
    private Image progressBarFill;
    private Text progressText;
    private Button xiuLianButton;
    private Text actionText;
    private Text hungerText;
    private Text maxNeiliText;

    public override bool IsNPCChatable { get => false; }

    public override void Init() {
        base.Init();
        progressBarFill = rightPack.transform.Find("ProgressPack/ProgressFill").GetComponent<Image>();
        progressText = rightPack.transform.Find("ProgressPack/ProgressDes").GetComponent<Text>();
        xiuLianButton = rightPack.transform.Find("XiuLianButton").GetComponent<Button>();
        xiuLianButton.onClick.AddListener(Train);

        actionText = rightPack.transform.Find("ActionText/Value").GetComponent<Text>();
        hungerText = rightPack.transform.Find("HungerText/Value").GetComponent<Text>();
        maxNeiliText = rightPack.transform.Find("NeiliText/Value").GetComponent<Text>();

        maxNeiliText.color = hungerText.color = actionText.color = StaticData.defaultFontColor;

        // The texts are filled at Init and refreshed again on every open.
        UpdateValueText();
    }

    protected override void OpenWindow() {
        base.OpenWindow();

        progressBarFill.fillAmount = 0;
        progressText.gameObject.SetActive(false);
        UpdateValueText();
    }

    private void Train() {
        // 检查行动力是否足够
        if (gd.CurrentAction <= 0) {
            WarningMsgManager.Instance.ShowMsg("行动力不足", WarningColor.Red);
            return;
        }
        // 检查是否足够饿
        if (gd.Hunger <= StaticData.TrainHungerCost) {
            WarningMsgManager.Instance.ShowMsg("饱腹值太低", WarningColor.Red);
            return;
        }
        gd.UseActionPoint();
        // The int overload excludes 4, so the gain is 1, 2 or 3.
        gd.ChangeMaxNeili(Random.Range(1, 4));
        gd.ChangeHunger(-StaticData.TrainHungerCost);
        xiuLianButton.interactable = closeButton.interactable = false;

        progressBarFill.fillAmount = 0;
        progressText.gameObject.SetActive(true);
        UpdateValueText();
        actionText.color = hungerText.color = Color.red;
        maxNeiliText.color = Color.green;
        actionText.DOColor(StaticData.defaultFontColor, 1).SetEase(Ease.InQuint);
        hungerText.DOColor(StaticData.defaultFontColor, 1).SetEase(Ease.InQuint);
        maxNeiliText.DOColor(StaticData.defaultFontColor, 1).SetEase(Ease.InQuint);
        progressBarFill.DOFillAmount(1, 1.5f).OnComplete(() => {
            xiuLianButton.interactable = closeButton.interactable = true;
            progressText.gameObject.SetActive(false);
            SendEvent("OnUpdateNeili");
            SendEvent("OnUpdateActionValue");
            SendEvent("OnUpdateHunger");
        });
    }

    private void UpdateValueText() {
        maxNeiliText.text = gd.MaxNeili.ToString();
        hungerText.text = gd.Hunger.ToString();
        actionText.text = gd.CurrentAction.ToString();
    }
}
