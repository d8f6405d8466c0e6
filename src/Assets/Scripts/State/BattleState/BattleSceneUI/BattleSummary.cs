/*
 * Shows the end-of-battle panel. On a win it credits the money at once, then waits for a click on
 * the box before revealing the reward and enabling close. On a loss it shows the lost panel, and
 * closing calls GameLose. Init supplies the win-close callback, and Show picks which callback
 * Close will run.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Game;

public class BattleSummary : MonoBase
{
	[SerializeField] private Button closeButton;
	[SerializeField] private GameObject lostPanel;
	[SerializeField] private GameObject rewardPanel;
	[SerializeField] private Button xiangzi;
    [SerializeField] private Text rewardMoneyNum;
    [SerializeField] private Image moneyImage;
    [SerializeField] private Image rewardDetailImage;
    [SerializeField] private Sprite[] BoxStat;

	private Action CloseAct_Win;
	private Action CloseAct;
	private Tween BoxTween;
    

	public void Init(Action close)
	{
		CloseAct_Win = close;
	}
	public void Close()
	{
		gameObject.SetActive(false);
		CloseAct();
	}
	/// <summary>
	/// Show must come before Close, because CloseAct is only assigned here.
	/// </summary>
	public void Show(bool isWining,int rewardedMoney,ItemBase rewardItem = null)
	{
		gameObject.SetActive(true);
		if (isWining)
		{
			// Close stays locked until the box click handler below re-enables it, so the reward is
			// always revealed first.
			closeButton.interactable = false;
			CloseAct = CloseAct_Win;
			rewardPanel.gameObject.SetActive(true);
			lostPanel.gameObject.SetActive(false);

            //开始时默认
			rewardDetailImage.fillAmount = 0;
            
			// Money is added when the panel opens, not on the box click.
			GameManager.Instance.GameData.ChangeMoney(rewardedMoney);
            rewardMoneyNum.color = new Color(1, 1, 1, 0);
            moneyImage.color = new Color(1, 1, 1, 0);
            EventTriggerScriptable eventTrigger = xiangzi.GetComponent<EventTriggerScriptable>();
            xiangzi.GetComponent<Image>().sprite = BoxStat[0];
            eventTrigger.SetEnterAction(() => 
            {
                // Skips a new punch while the previous one is still running, so repeated hovers
                // don't stack scale tweens.
                if (BoxTween != null && BoxTween.IsActive())
                {
                    return;
                }
                BoxTween = xiangzi.transform.DOPunchScale(new Vector3(0.05f, 0.05f, 0.05f), 0.5f, 10, 1f);	
            });
            eventTrigger.SetClickAction(() => 
            {
                //点击物体后，同动画的面板出现，金额出现,同时不再具有鼠标互动的功能
                xiangzi.GetComponent<Image>().sprite = BoxStat[1];
                // Clearing both handlers makes the box a one-shot.
                eventTrigger.SetEnterAction(null);
                eventTrigger.SetClickAction(null);
                rewardDetailImage.DOFillAmount(1, 0.5f).OnComplete(() =>
                {
                    moneyImage.DOFade(1, 0.5f);
                    rewardMoneyNum.text = rewardedMoney.ToString();
                    rewardMoneyNum.DOFade(1, 0.5f);
                });
                //获得的物品出现
                if (rewardItem != null)
                {
                    WarningMsgManager.Instance.ShowMsg(string.Format("获得物品： {0}", rewardItem.Name), WarningColor.white);	
                }
                
                closeButton.interactable = true;
            });

        }
        else
		{
			rewardPanel.gameObject.SetActive(false);
			lostPanel.gameObject.SetActive(true);
			CloseAct = () => {GameManager.Instance.GameLose(); };
		}
	}
}
