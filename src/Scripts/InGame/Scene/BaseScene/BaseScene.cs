/*
 * Drives the scene's row of window buttons: each button either opens its window through an
 * OnClickOpenWindow event or, for the sleep entry, advances the day. At start-up every button is
 * hidden, and only the types listed in GameData.UnlockedButtons are shown again, silently. Later
 * UnLockButton and LockButton events add or remove entries in that saved list and show or hide the
 * matching button. Only in-game unlocks get a pop-up message and a scale tween. Clicks are ignored
 * unless the game mode is Normal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BaseScene : MonoBase
{
    #region//Value

    /// <summary>
    /// Maps each window type to its button; the click listeners, show and hide calls and unlock
    /// checks all look buttons up here, so a type with no entry has no button.
    /// </summary>
    [SerializeField] private Dictionary<WindowType, Button> allBtns;
    GameData gameData;
    float baseConsumingHuner;
    float baseCosumingHealth;
    #endregion

    #region//mono function

    public override void Init()
    {
		// Listeners are attached before the unlocked state is applied, so a hidden button already
		// has its handler once shown. Each lambda captures its own loop item, so the switch uses
		// that button's key.
		foreach (var item in allBtns)
		{
			item.Value.onClick.AddListener(() => {
                if (Singleton<GameManager>.Instance.GameMode!=GameMode.Normal)
                {
                    return;
                }
				Singleton<Sound>.Instance.PlayEffect("点选标签");
				switch (item.Key)
				{
					case WindowType.睡觉:
						Sleep();
						break;

					default:
						SendEvent("OnClickOpenWindow", item.Key);
						break;
				}
			});
		}

        base.Init();
        gameData = Singleton<GameManager>.Instance.GameData;
        
        RegisterEvent("UnLockButton");
        RegisterEvent("LockButton");

        CloseAllButton();
        // str starts null; with no unlocked buttons it stays null and the log is skipped.
        string str = null;
        foreach (var item in gameData.UnlockedButtons)
        {
            UnlockButton(item, false);
            str += item + ", ";
        }
        if (!str.IsNullOrEmpty())
        {
            Debug.Log("已解锁地点: " + str);
        }

        // Testing mode runs after the normal unlock pass, shows every button and writes the types
        // from 0 up to 任务 into the saved list.
        if (Singleton<GameManager>.Instance.tesingDB.isTesting)
        {
            OpenAll();
        }
    }
    #endregion

    #region//Function

    private void CloseAllButton()
    {
        foreach (var item in allBtns.Values)
        {
            item.gameObject.SetActive(false);
        }
    }

    void UnlockButton(WindowType w, bool isInGameAdd = true)
    {
        if (allBtns.TryGetValue(w, out Button btn))
        {
            // Types in the case list below are labelled as a feature and all others as a place;
            // the label is used only in the unlock message.
            string typeString = "场景";
            switch (w)
            {
                case WindowType.人物:
                case WindowType.制作:
                case WindowType.睡觉:
                case WindowType.任务:
                case WindowType.物品:
                    typeString = "功能";
                    break;

                default:
                    break;
            }

            
            Transform btnTr = btn.transform;
            btn.gameObject.SetActive(true);
            // Start-up restores return here, so the button just appears without the message or the
            // pop-in animation.
            if (!isInGameAdd)
            {
                return;
            }

            if (btnTr)
            {
                WarningMsgManager.Instance.ShowMsg(string.Format("解锁了新{0}：{1}", typeString, w), WarningColor.blue);
                // The button scales from zero to full size over a random 0.4 to 0.6 seconds with
                // an overshooting ease.
                btnTr.localScale = Vector2.zero;
                btnTr.DOScale(Vector2.one, Random.Range(0.4f, 0.6f)).SetEase(Ease.OutBack);
            }
        }
        else
        {
            // A type with no button shows a message only when its name contains an underscore; for
            // a name A_B the message names A as the subject and B as what was unlocked.
            if (!w.ToString().Contains("_"))
            {
                return;
            }

            string[] words = w.ToString().Split('_');
            if (!isInGameAdd)
            {
                return;
            }
            WarningMsgManager.Instance.ShowMsg(string.Format("{0}解锁了: {1}", words[0], words[1]), WarningColor.blue);
        }
    }

    void CloseButton(WindowType w)
    {
        if (allBtns.ContainsKey(w))
        {
            allBtns[w].gameObject.SetActive_Check(false);
        }
    }

    void Sleep()
    {
        // With action points left, the player must confirm before NextDay runs; with zero or fewer
        // it runs at once.
        if (gameData.CurrentAction > 0)
        {
            ConfirmWarningPanel.Instance.ShowPanel(ConfirmWarningPanel.WarningPanelType.Sleep, Singleton<GameManager>.Instance.NextDay);
        }
        else
        {
            Singleton<GameManager>.Instance.NextDay();
        }
    }
    public void OpenAll()
    {
        foreach (var btn in allBtns.Values)
        {
            btn.gameObject.SetActive(true);
        }

        // Every integer from 0 through the value of 任务 is cast to a WindowType and added.
        for (int i = 0; i <= ((int)WindowType.任务); i++)
        {
            gameData.UnlockedButtons.Add((WindowType)i);
        }
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "UnLockButton":
                WindowType w = (WindowType)args;
                // A repeated unlock only logs, so the message and animation are not shown twice.
                if (gameData.UnlockedButtons.Contains(w))
                {
                    Debug.Log(string.Format("要解锁的{0}已经解锁", w));
                    break;
                }
                gameData.UnlockedButtons.Add(w);
                UnlockButton(w);
                break;

            case "LockButton":
                w = (WindowType)args;
                // Locking removes the saved entry if present and hides the button either way;
                // CloseButton ignores types that have no button.
                if (gameData.UnlockedButtons.Contains(w))
                {
                    gameData.UnlockedButtons.Remove(w);
                }
                CloseButton(w);
                break;

            default:
                break;
        }
    }
    #endregion
}
