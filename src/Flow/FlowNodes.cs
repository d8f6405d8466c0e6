/*
 * Story flow nodes and the data they carry. A node checks its trigger condition and may play a
 * plot talk. It then applies a FlowResult of money, items, unlocks and party changes, and finally
 * invokes the continuation it was given. Subclasses change that path: ChosbleFlow offers choices
 * that each redirect the same progress object to another flow, ChangeStorySegNode swaps the main
 * plot, EndingNode ends the game, and BattleFlow defers its result until NodeResult is called. A
 * node signals completion by invoking finishAct, not by RunNode returning. All nodes read and
 * write shared state through Singleton<GameManager>.Instance.GameData.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;


public class FlowNode
{
    public FlowBaseInfo baseInfo;
    public FlowResult flowResult;
    public TriggerCondition triggerCondition;
    public PlotTalkInfo plotTalkInfo;
    /// <summary>
    /// Progress object handed to the latest RunNode call, kept so a later callback such as
    /// BattleFlow.NodeResult can update that same object.
    /// </summary>
    protected FlowProgress theProgress;

    /// <summary>
    /// A node without a TriggerCondition is always runnable; otherwise the check is delegated with
    /// the same arguments. The defaults npcIndex -5 and clickedWindow NULL fail any NPC or location
    /// requirement that does not accept those values.
    /// </summary>
    public bool meetTriggerCondition(int lastNodeCompletingDay, int npcIndex = -5, WindowType clickedWindow = WindowType.NULL)
    {
        if (triggerCondition == null)
        {
            return true;
        }
        return triggerCondition.meetTriggerCondition(lastNodeCompletingDay, npcIndex, clickedWindow);
    }

    /// <summary>
    /// The continuation theAction stamps the progress with today's day, then runs flowResult, which
    /// receives finishAct and calls it at its end; without a result finishAct is called directly.
    /// When plotTalkInfo is set, theAction becomes the completing talk's finish action instead of
    /// running now, so the stamp and the rewards happen only after the talk.
    /// </summary>
    public virtual void RunNode(FlowProgress flowProgress, Action finishAct = null)
    {
        Debug.Log(flowProgress.currentSeg);
        this.theProgress = flowProgress;
        Action theAction = () =>
        {
            // The next node's minIntervalDay counts from this day. For example, a node finished on
            // day 5 followed by one with minIntervalDay 2 lets that next node trigger from day 7.
            flowProgress.lastNodeCompletingDay = Singleton<GameManager>.Instance.GameData.CurrentDay;
            if (flowResult != null)
            {
                flowResult.Excute(theProgress, finishAct);
            }
            else
            {
                if (finishAct != null)
                {
                    finishAct();
                }
            }
        };

        if (plotTalkInfo == null)
        {
            theAction();
        }
        else
        {
            plotTalkInfo.StartTalk(true, theAction);
        }
    }
}

/// <summary>
/// Branching node: each entry in resultingFlows becomes one choice action, and the talk event
/// receives the whole list. plotTalkInfo is dereferenced without a null check, so this node needs
/// one, and flowResult is not applied here.
/// </summary>
public class ChosbleFlow : FlowNode
{
    public List<StoryFlow> resultingFlows;
    public override void RunNode(FlowProgress flowProgress, Action finishAct = null)
    {
        this.theProgress = flowProgress;
        GameData gd = Singleton<GameManager>.Instance.GameData;
        List<Action> choices = new List<Action>();
        for (int i = 0; i < resultingFlows.Count; i++)
        {
            // Per-iteration copy of the counter, because a for-loop variable is shared by all
            // lambdas and capturing i would give every choice the final value.
            int index = i;
            Action resultFlowAction = () =>
            {
                // finishAct runs before the redirect, so any continuation it starts still sees the
                // old flowName and segment. The assignments after it then point the same object at
                // the chosen flow from segment 0.
                if (finishAct != null)
                {
                    finishAct();
                }
                flowProgress.flowName = resultingFlows[index].flowName;
                flowProgress.currentSeg = 0;
                flowProgress.lastNodeCompletingDay = gd.CurrentDay;
                // Reference comparison decides whether this object is the main plot progress. The
                // matching retry lets the chosen flow's first node start at once if its conditions
                // hold.
                if (gd.MainPlotProgress == flowProgress)
                {
                    StoryFlowSystem.Instance.TryActivateMainFlow();
                }
                else
                {
                    StoryFlowSystem.Instance.TryActivateSideFlow(flowProgress);
                }
            };
            choices.Add(resultFlowAction);
        }

        plotTalkInfo.StartTalk(true, choices);
    }
}

/// <summary>
/// Replaces GameData.MainPlotProgress with a new object for targetFlow instead of editing the
/// current one. The continuation from TryActivateMainFlow holds the old object, so its currentSeg++
/// touches that old object, while its follow-up TryActivateMainFlow call reads the new one and
/// starts targetFlow. This override uses neither plotTalkInfo nor flowResult.
/// </summary>
public class ChangeStorySegNode : FlowNode
{
    public FlowName targetFlow;

    public override void RunNode(FlowProgress flowProgress, Action finishAct = null)
    {
        Singleton<GameManager>.Instance.GameData.MainPlotProgress = new FlowProgress(targetFlow, 0, 0);
        Debug.Log($"<color=blue>主线已经转到{targetFlow}</color>");
        if (finishAct != null)
        {
            finishAct();
        }
    }
}

/// <summary>
/// Only calls GameWin. finishAct is not invoked, so the caller's continuation does not advance the
/// progress.
/// </summary>
public class EndingNode : FlowNode
{
    public override void RunNode(FlowProgress flowProgress, Action finishAct = null)
    {
        Singleton<GameManager>.Instance.GameWin();
    }
}

/// <summary>
/// RunNode hands this node to GameManager.StartBattle and keeps the progress and finishAct. The
/// result is applied later, when NodeResult is called, which has to come after RunNode because it
/// uses both stored values.
/// </summary>
public class BattleFlow : FlowNode
{
    public int enemyID;
    private Action finishAct;
    public override void RunNode(FlowProgress flowProgress, Action finishAct = null)
    {
        this.theProgress = flowProgress;
        Singleton<GameManager>.Instance.StartBattle(this.enemyID, this);
        this.finishAct = finishAct;
    }

    /// <summary>
    /// Same steps as the base continuation: stamp the completion day, then apply flowResult or call
    /// finishAct directly.
    /// </summary>
    public void NodeResult()
    {
        theProgress.lastNodeCompletingDay = Singleton<GameManager>.Instance.GameData.CurrentDay;
        if (flowResult != null)
        {
            flowResult.Excute(theProgress, finishAct);
        }
        else
        {
            if (finishAct != null)
            {
                finishAct();
            }
        }
    }
}


/// <summary>
/// Hint text for a flow, plus whether it is listed on the mission list, which defaults to listed.
/// </summary>
public class FlowBaseInfo
{
    public string hintInfo;
    public bool isNeedShowOnMissionList = true;
}

/// <summary>
/// Consequences applied when a node completes. Null collections, FlowName.NULL and Map.null_Default
/// each skip their step.
/// </summary>
public class FlowResult
{
    /// <summary>
    /// Item key to a signed count: a positive count adds the item, while zero or a negative count
    /// removes the absolute amount.
    /// </summary>
    public Dictionary<string, int> itemRewarded;
    public List<WindowType> unlockWindows;
    public List<WindowType> lockWindows;
    public Dictionary<WindowType, int> unlockedNPCs;
    public Dictionary<WindowType, int> closingNPCs;
    public List<int> joiningFellows;
    public List<int> leavingFellows;
    public Map unlockMap;
    /// <summary>
    /// Signed amount: positive adds money and negative takes it away.
    /// </summary>
    public int rewardMoney;
    public FlowName unlockSideFlow;
    public FlowName activeSideFlow;

    /// <summary>
    /// When set, finishAct is handed to BlackScreenCtrl instead of being called directly.
    /// </summary>
    [ToggleLeft]
    public bool fadingBlackScreen;

    /// <summary>
    /// Applies each part in a fixed order: money, items, window unlock and lock events, side flows,
    /// NPCs, fellows and map, then finishAct last. Everything above is therefore already applied
    /// when the continuation retries the next node.
    /// </summary>
    public void Excute(FlowProgress theProgress, Action finishAct)
    {
        GameData gd = Singleton<GameManager>.Instance.GameData;

        // 银两变化
        int lostMoney = Mathf.Min(gd.Money, Mathf.Abs(rewardMoney));
        // lostMoney is taken before the change so the loss message shows at most what the player
        // had. With 30 money and rewardMoney -50 the message shows 30; with 0 money no loss
        // message appears.
        gd.ChangeMoney(rewardMoney);
        EventManager.Instance.OnSendEvent("OnUpdateMoney", null);
        if (rewardMoney > 0)
        {
            WarningMsgManager.Instance.ShowMsg("获得银两" + rewardMoney, WarningColor.Gold);
        }
        else if (rewardMoney < 0 && lostMoney > 0)
        {
            WarningMsgManager.Instance.ShowMsg("<color=magenta>失去银两</color>" + lostMoney, WarningColor.Red);
        }

        if (itemRewarded != null)
        {
            foreach (KeyValuePair<string, int> item in itemRewarded)
            {
                // A zero count falls into the removal branch with amount 0 and is reported as a
                // loss of 0.
                if (item.Value > 0)
                {
                    gd.GetItem(item.Key, item.Value, true);
                }
                else
                {
                    gd.RemoveItem(item.Key, Mathf.Abs(item.Value));
                }

                // Building the message needs the key in DataBaseAccess.AllItems. A gained MiJi
                // item gets its own message without a count.
                ItemBase itemBase = DataBaseAccess.AllItems[item.Key];
                if (itemBase.type == ItemType.MiJi && item.Value > 0)
                {
                    WarningMsgManager.Instance.ShowMsg($"<color=green>获得秘籍：</color>" +
                        $"{itemBase.Name}", WarningColor.blue);
                }
                else
                {
                    if (item.Value > 0)
                    {
                        WarningMsgManager.Instance.ShowMsg($"<color=green>获得物品：</color>" +
                                    $"{itemBase.Name} X{item.Value}",
                                    WarningColor.white);
                    }
                    else
                    {
                        WarningMsgManager.Instance.ShowMsg($"<color=magenta>失去物品: </color>" +
                                    $"{itemBase.Name} X{Mathf.Abs(item.Value)}",
                                    WarningColor.Red);
                    }
                }
            }
        }

        if (unlockWindows != null)
        {
            foreach (WindowType window in unlockWindows)
            {
                EventManager.Instance.OnSendEvent("UnLockButton", window);
            }
        }

        if (lockWindows != null)
        {
            foreach (WindowType window in lockWindows)
            {
                EventManager.Instance.OnSendEvent("LockButton", window);
            }
        }

        // 播分支剧情
        if (unlockSideFlow != FlowName.NULL)
        {
            // unlockSideFlow only queues the flow in ReadyFlow. activeSideFlow below creates a new
            // progress at segment 0 dated today and tries its first node immediately.
            gd.ReadyFlow.Add(unlockSideFlow);
        }

        if (activeSideFlow != FlowName.NULL)
        {
            FlowProgress newFlowProgress = new FlowProgress(activeSideFlow, 0, gd.CurrentDay);
            gd.SidePlotProgress.Add(newFlowProgress);
            StoryFlowSystem.Instance.TryActivateSideFlow(newFlowProgress);
        }

        // 增加/ 剔除 NPC
        if (unlockedNPCs != null && unlockedNPCs.Count > 0)    // 增加NPC
        {
            foreach (var item in unlockedNPCs)
            {
                Singleton<GameManager>.Instance.nPCsManager.AddNewPlotNPC(item.Value, item.Key, theProgress.flowName);
            }
        }

        if (closingNPCs != null && closingNPCs.Count > 0)   // 剔除NPC
        {
            foreach (var item in closingNPCs)
            {
                Singleton<GameManager>.Instance.nPCsManager.RemoveNPCFromLocation(item.Value, item.Key, theProgress.flowName);
            }
        }

        // 伙伴加入/离开
        if (joiningFellows != null && joiningFellows.Count > 0)
        {
            foreach (var item in joiningFellows)
            {
                // Joining adds the fellow to the team and then equips it; leaving reverses this,
                // unequipping first.
                gd.FellowJoinOrQuitTeam(item, true);
                gd.EquipOrUnequipFellow(item, true);
                WarningMsgManager.Instance.ShowMsg($"<size=22><color=green>{DataBaseAccess.AllFellows[item].name}</color> 加入了队伍</size>", WarningColor.Gold);

                // The party-tab hint shows only for the first fellow ever gained, because the flag
                // is cleared after one display.
                if (gd.FirstTimeGetFellow)
                {
                    WarningMsgManager.Instance.ShowMsg($"\n<size=18>在人物界面的<color=red>伙伴栏</color>中查看</size>", WarningColor.white);
                    gd.FirstTimeGetFellow = false;
                }

            }
        }
        if (leavingFellows != null && leavingFellows.Count > 0)
        {
            foreach (var item in leavingFellows)
            {
                gd.EquipOrUnequipFellow(item, false);
                gd.FellowJoinOrQuitTeam(item, false);
                WarningMsgManager.Instance.ShowMsg($"<color=magenta>{DataBaseAccess.AllFellows[item].name} 离开了队伍</color>", WarningColor.Red);
            }
        }

        // 获得地图
        if (unlockMap != Map.null_Default)
        {
            gd.UnlockMap(unlockMap);
        }

        // Both branches hand finishAct onward exactly once from here.
        if (fadingBlackScreen)
        {
            BlackScreenCtrl.Instance.ShowBlackScreen_NoText(true, 0.5f, 0.5f, finishAct);
        }
        else
        {
            if (finishAct != null)
            {
                finishAct();
            }
        }
    }
}


/// <summary>
/// Every check must pass, tested in order: interval since the last node, minimum day, starting NPC,
/// location, then items. The first failure logs its reason and returns false. A startingNPC of 0
/// and null or empty lists disable their checks.
/// </summary>
public class TriggerCondition
{
    public int minDay;                    // 只要在这一天之后、或者当天都应该触发 
    public int minIntervalDay;            // 在上一个剧情后最少经过的天数才能触发
    public int startingNPC;               // 根据NPC 的ID
    public List<WindowType> stratingLocations;
    public Dictionary<string, int> necessaryItems;      // 必要物品

    public bool meetTriggerCondition(int lastNodeCompletingDay, int npcIndex = -5, WindowType clickedWindow = WindowType.NULL)
    {
        GameData gd = Singleton<GameManager>.Instance.GameData;

        // lastNodeCompletingDay + minIntervalDay is the first allowed day, so an interval of 0
        // allows the same day.
        if (gd.CurrentDay < lastNodeCompletingDay + minIntervalDay)  // 间隔时间不够
        {
            Debug.Log($"<color=blue>间隔时间不够, 剧情不满足条件</color>");
            return false;
        }

        if (gd.CurrentDay < this.minDay) // 在最小天数之前 
        {
            Debug.Log($"<color=blue>开启时间未到, 任务不满足条件\t当前时间{gd.CurrentDay.ToString()}需要时间{minDay.ToString()}</color>");
            return false;
        }

        // startingNPC 0 accepts any caller; otherwise npcIndex must match exactly, so the default
        // -5 fails.
        if (startingNPC != 0 && npcIndex != startingNPC)  // 起始NPC
        {
            Debug.Log($"<color=blue>npc不满足要求, 剧情不满足条件</color>");
            return false;
        }

        if (stratingLocations != null && stratingLocations.Count > 0)
        {
            if (!stratingLocations.Contains(clickedWindow))
            {
                Debug.Log($"<color=blue>触发地点不对, 剧情不满足条件</color>");
                return false;
            }
        }

        if (necessaryItems != null && necessaryItems.Count > 0)
        {
            foreach (var item in necessaryItems)
            {
                // Items are only checked, not consumed. A missing key fails, and so does a count
                // below the requirement, such as needing 2 while owning 1.
                if (!gd.OwnedItems.ContainsKey(item.Key) || gd.OwnedItems[item.Key] < item.Value)
                {
                    Debug.Log($"<color=blue>需要物品不足, 剧情不满足条件</color>");
                    return false;
                }
            }
        }

        return true;
    }
}

/// <summary>
/// Both overloads choose completingTalkID or boringTalkID by the flag and publish a StartTalkArgs
/// on the StatPlotTalk event. The args carry either one finish action or a list of choice actions.
/// </summary>
public class PlotTalkInfo
{
    public TalkID boringTalkID;
    public TalkID completingTalkID;

    public void StartTalk(bool isCompletingTalk = true, Action finishAct = null)
    {
        TalkID talkId = isCompletingTalk ? completingTalkID : boringTalkID;

        var args = new StartTalkArgs();
        args.talkID = talkId;
        args.finishAct = finishAct;
        EventManager.Instance.OnSendEvent("StatPlotTalk", args);
    }

    public void StartTalk(bool isCompletingTalk = true, List<Action> choosenResults = null)
    {
        TalkID talkId = isCompletingTalk ? completingTalkID : boringTalkID;
        StartTalkArgs args = new StartTalkArgs();
        args.talkID = talkId;
        args.ChosableFinishAction = choosenResults;
        EventManager.Instance.OnSendEvent("StatPlotTalk", args);
    }
}
