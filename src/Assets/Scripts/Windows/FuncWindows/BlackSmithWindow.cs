/*
 * A forging window with four base-card slots. Each slot shows an Attack or Defense card view built
 * from gd.BaseCards. Clicking a slot spends one action point and the blacksmith fee, then raises
 * that card's value by 1 or 2 in the data at once. The card view, the slot buttons and the close
 * button catch up only when a 1.5 s progress fill completes, and the action and money events are
 * sent at that point.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlackSmithWindow : WindowBase_RightPackLoction {
    public SingleBaseCard AttackCard;
    public SingleBaseCard DefenseCard;
    public Button[] cardButtons;

    private SingleBaseCard[] singleBaseCards;

    private Text actionText;
    private Text moneyText;

    private Image progressBarFill;
    private Text progressText;

    /// <summary>
    /// InitCards and ShowCards index both gd.BaseCards and cardButtons up to this count, so each
    /// needs at least four entries.
    /// </summary>
    private int slotNumbers = 4;

    public override void Init() {
        base.Init();
        progressBarFill = rightPack.transform.Find("ProgressPack/ProgressFill").GetComponent<Image>();
        progressText = rightPack.transform.Find("ProgressPack/ProgressDes").GetComponent<Text>();

        for (int i = 0; i < cardButtons.Length; i++) {
            // Copying the loop variable gives each listener its own slot index instead of the
            // final value of i.
            int tmpIndex = i;
            cardButtons[i].onClick.AddListener(() => {
                OnClickCardButton(tmpIndex);
            });
        }
        InitCards();
        actionText = rightPack.transform.Find("ActionText/Value").GetComponent<Text>();
        moneyText = rightPack.transform.Find("MoneyText/Value").GetComponent<Text>();
    }

    private void InitCards() {
        singleBaseCards = new SingleBaseCard[slotNumbers];
        for (int i = 0; i < slotNumbers; i++) {
            SingleBaseCard singleBaseCard = null;
            // The prefab is picked from the stored card type. The copy is then parented under the
            // slot's button, centred, and scaled to 0.72.
            if (gd.BaseCards[i].cardType == CardType.Attack) {
                singleBaseCard = Instantiate(AttackCard);
                singleBaseCard.Init(CardType.Attack, null);
            }
            else if (gd.BaseCards[i].cardType == CardType.Defense) {
                singleBaseCard = Instantiate(DefenseCard);
                singleBaseCard.Init(CardType.Defense, null);
            }
            singleBaseCards[i] = singleBaseCard;
            singleBaseCard.transform.SetParent(cardButtons[i].transform);
            singleBaseCard.transform.localPosition = Vector2.zero;
            singleBaseCard.transform.localScale = Vector2.one * 0.72f;
            singleBaseCard.ShowValue(gd.BaseCards[i].value);
        }
    }

    protected override void OpenWindow() {
        base.OpenWindow();
        ShowCards();
        progressBarFill.fillAmount = 0;
        progressText.gameObject.SetActive(false);
        UpdateValueText();
    }

    /// <summary>
    /// Values are re-read from gd.BaseCards on every open, so the views show the current data.
    /// </summary>
    private void ShowCards() {
        for (int i = 0; i < slotNumbers; i++) {
            singleBaseCards[i].ShowValue(gd.BaseCards[i].value);
        }
    }

    public void OnClickCardButton(int index) {
        // 检查行动力是否足够
        if (gd.CurrentAction <= 0) {
            WarningMsgManager.Instance.ShowMsg("行动力不足", WarningColor.Red);
            return;
        }
        // 检查是否足够钱
        if (gd.Money < StaticData.blackSmithCostMoney) {
            WarningMsgManager.Instance.ShowMsg("金钱不足", WarningColor.Red);
            return;
        }
        // Both checks come before any cost is taken, so a refused click changes nothing.
        gd.UseActionPoint();
        gd.ChangeMoney(-StaticData.blackSmithCostMoney);

        // Locking the close and slot buttons until the tween ends prevents a second forge or
        // closing mid-animation.
        closeButton.interactable = false;
        SetCardButton(false);

        // The int overload excludes 3, so the gain is 1 or 2.
        int randomNum = Random.Range(1, 3);
        gd.BaseCards[index].value += randomNum;
        SendEvent("ShowVfx", new vfxArgs(cardButtons[index].transform, VFXName.CraftingFlare));

        progressBarFill.fillAmount = 0;
        progressText.gameObject.SetActive(true);
        UpdateValueText();
        // Both values flash red and fade back to the default colour over one second.
        actionText.color = moneyText.color = Color.red;
        actionText.DOColor(StaticData.defaultFontColor, 1).SetEase(Ease.InQuint);
        moneyText.DOColor(StaticData.defaultFontColor, 1).SetEase(Ease.InQuint);

        progressBarFill.DOFillAmount(1, 1.5f).OnComplete(() => {
            closeButton.interactable = true;
            progressText.gameObject.SetActive(false);
            SetCardButton(true);
            // gd already holds the new value, and only the card view is updated here, by the same
            // amount.
            singleBaseCards[index].ChangeValue(randomNum, 0);
            SendEvent("OnUpdateActionValue");
            SendEvent("OnUpdateMoney");
        });
        Singleton<Sound>.Instance.PlayEffect("铁匠铺锻造");
    }

    private void SetCardButton(bool interactable) {
        foreach (var item in cardButtons) {
            item.interactable = interactable;
        }
    }

    private void UpdateValueText() {
        moneyText.text = gd.Money.ToString();
        actionText.text = gd.CurrentAction.ToString();
    }
}
