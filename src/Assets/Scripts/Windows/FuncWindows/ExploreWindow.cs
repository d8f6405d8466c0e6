/*
 * The base for explore locations. Clicking explore spends one action point, locks the explore and
 * close buttons, and runs a 1.5 s progress fill. On completion it unlocks the buttons and shows
 * the text from the virtual CalculateRewardStuff, which returns null here and is overridden by
 * subclasses. Those overrides build the text with RewardMoney and RewardMiJi, or call StartBattle,
 * which relocks the buttons, waits one second, hides the window and starts the battle through
 * GameManager.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExploreWindow : WindowBase_RightPackLoction {
    public Button exploreButton;
    private Text rewardMoneyText;

    private Image progressBarFill;
    private Text progressText;
    private Text actionText;

    public GameObject Itemprefab;

    public override bool IsNPCChatable { get => false; }

    public override void Init() {
        base.Init();
        exploreButton.onClick.AddListener(OnClickExploreButton);
        progressBarFill = rightPack.transform.Find("ProgressPack/ProgressFill").GetComponent<Image>();
        progressText = rightPack.transform.Find("ProgressPack/ProgressDes").GetComponent<Text>();
        rewardMoneyText = rightPack.transform.Find("RewardPack/RewardMoney").GetComponent<Text>();
        actionText = rightPack.transform.Find("ActionText/Value").GetComponent<Text>();
    }

    protected override void OpenWindow() {
        base.OpenWindow();
        rewardMoneyText.text = string.Empty;
        progressBarFill.fillAmount = 0;
        progressText.gameObject.SetActive(false);
        actionText.text = gd.CurrentAction.ToString();
        actionText.color = StaticData.defaultFontColor;
    }

    private void OnClickExploreButton() {
        // 检查行动力是否足够
        if (gd.CurrentAction <= 0) {
            WarningMsgManager.Instance.ShowMsg("行动力不足", WarningColor.Red);
            return;
        }
        gd.UseActionPoint();
        actionText.text = gd.CurrentAction.ToString();
        actionText.color = Color.red;
        actionText.DOColor(StaticData.defaultFontColor, 1).SetEase(Ease.InQuint);

        // The completion unlocks both buttons before calling CalculateRewardStuff, so a
        // StartBattle inside it can lock them again straight away.
        exploreButton.interactable = closeButton.interactable = false;
        progressBarFill.fillAmount = 0;
        progressText.gameObject.SetActive(true);
        progressBarFill.DOFillAmount(1, 1.5f).OnComplete(() => {
            exploreButton.interactable = closeButton.interactable = true;
            progressText.gameObject.SetActive(false);
            rewardMoneyText.text = CalculateRewardStuff();
            SendEvent("OnUpdateActionValue");
        });
    }
    protected virtual string CalculateRewardStuff() { return null; }

    protected void StartBattle(int enemyIndex) {
        exploreButton.interactable = closeButton.interactable = false;
        StartCoroutine(StartBattleCo(enemyIndex));
    }

    IEnumerator StartBattleCo(int enemyIndex) {
        yield return new WaitForSeconds(1f);
        exploreButton.interactable = closeButton.interactable = true;
        OnClickHide();
        Singleton<GameManager>.Instance.StartBattle(enemyIndex);
    }

    protected string RewardMoney() {
        string rewardText;
        // Roll 1 to 100: 1 to 44 pays 4 to 8, 45 to 74 pays 9 to 13, and 75 to 100 pays 14 to 18.
        int roll = Random.Range(1, 101);
        if (roll < 45) {
            rewardText = GetMoney(4, 8);
        } else if (roll < 75) {
            rewardText = GetMoney(9, 13);
        } else {
            rewardText = GetMoney(14, 18);
        }
        // GetMoney has already changed gd's money, so the event here follows the new amount.
        SendEvent("OnUpdateMoney");
        rewardText += "\n";
        return rewardText;
    }

    protected string RewardMiJi() {
        string rewardText = string.Empty;
        System.Collections.Generic.Dictionary<string, int> weightTable = new System.Collections.Generic.Dictionary<string, int>();
        foreach (var item in DataBaseAccess.AllMiji) {
            // Only Miji the player neither holds nor has learned, and that are not plot loot, are
            // candidates.
            if (!gd.OwnedMiji.Contains(item.Key) && !gd.LearnedMiji.Contains(item.Key) && !item.Value.plotLoot) {
                weightTable.Add(item.Key, StaticData.Weight(item.Value.itemLevel));
            }
        }

        string ID = StaticData.PickItemByWeight(weightTable);
        // A null ID is handled as no reward: nothing is given and the text stays empty.
        if (ID == null) { return rewardText; }

        gd.GetItem(ID, 1);

        CardInfo info = DataBaseAccess.AllMiji[ID];
        rewardText = string.Format("获得秘籍：《{0}》\n", info.Name);
        return rewardText;
    }

    private string GetMoney(int minNum, int maxNum) {
        // The int overload excludes its maximum, so the +1 makes maxNum reachable; GetMoney(4, 8)
        // gives 4 to 8.
        int rewardMoney = Random.Range(minNum, maxNum + 1);
        gd.ChangeMoney(rewardMoney);
        return string.Format("获得金钱： {0}", rewardMoney.ToString());
    }
}
