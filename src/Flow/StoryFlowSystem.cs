/*
 * Runs story flows against the player's saved progress. Init sorts the StoryFlow assets into main
 * and side dictionaries by flowName. The Try methods look up the node at a progress's currentSeg,
 * check its trigger, and run it with a continuation that advances currentSeg and retries the same
 * flow. Nodes whose conditions hold therefore chain one after another, while a failing node waits
 * for a later call. Main progress lives in GameData.MainPlotProgress and side progresses in
 * GameData.SidePlotProgress, and Init must run before any Try call.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System;

public class StoryFlowSystem : SerializedMonoBehaviour
{
    [SerializeField]
    private List<StoryFlow> stories;
    private Dictionary<FlowName, StoryFlow> allMainStories = new Dictionary<FlowName, StoryFlow>();
    private Dictionary<FlowName, StoryFlow> allSideStories = new Dictionary<FlowName, StoryFlow>();
    public static StoryFlowSystem Instance;
    public FlowName testflowName = FlowName.测试;

    /// <summary>
    /// Dictionary.Add throws on a duplicate flowName, so each name may appear once per kind.
    /// Instance is set only while empty, so a later system still fills its own dictionaries but
    /// does not become Instance.
    /// </summary>
    public void Init()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        stories.ForEach(x =>
        {
            if (x.isMainPlot)
            {
                allMainStories.Add(x.flowName, x);
            }
            else
            {
                allSideStories.Add(x.flowName, x);
            }
        });
    }
    /// <summary>
    /// 检测当前的主支线剧情是否满足触发条件 并 激活
    /// </summary>
    /// <param name="npcIndex">检测时赠与对象</param>
    /// <param name="windowType">点击的地点</param>
    /// <param name="isNeedRubishTalk">如果剧情没有达到触发条件, 是否触发穿插对话</param>
    /// <param name="theFinishAction">完成整个剧情节点后执行的方法</param>
    /// <returns>是否触发了剧情</returns>
    public bool TryActivatePlots(int npcIndex = -5, WindowType windowType = WindowType.NULL, bool isNeedRubishTalk = false, Action theFinishAction = null)
    {
        // 主支线都没有触发时才播主线的穿插对话
        return TryActivateMainFlow(npcIndex, windowType, false, theFinishAction) || TryAllSideFlows(npcIndex, windowType, false, theFinishAction) || isNeedRubishTalk && TryActivateMainFlow(npcIndex, windowType, true, theFinishAction);
    }

    /// <summary>
    /// The progress's flow name must be a main story key, because the dictionary indexer throws
    /// otherwise. A segment at or past the node count means this main flow is exhausted and nothing
    /// runs.
    /// </summary>
    public bool TryActivateMainFlow(int npcIndex = -5, WindowType windowType = WindowType.NULL, bool isNeedRubishTalk = false, Action theFinishAction = null)
    {
        GameData gameData = Singleton<GameManager>.Instance.GameData;
        FlowProgress mainPlotProgress= gameData.MainPlotProgress;
        StoryFlow storyFlow = allMainStories[mainPlotProgress.flowName];

        if (mainPlotProgress.currentSeg >= storyFlow.nodes.Count)
        {
            Debug.LogWarning("<color=blue>这一段主线剧情已经结束了</color>");
            return false;
        }
        Debug.Log($"<color=blue>{"正在进行剧情" + mainPlotProgress.flowName}</color>" +
            $"{" ---- 节点" + mainPlotProgress.currentSeg}");
        FlowNode flowNode = storyFlow.nodes[mainPlotProgress.currentSeg];

        Debug.Log($"<color=cyan>{"尝试触发主线剧情" + mainPlotProgress.flowName}</color>");
        if (flowNode.meetTriggerCondition(mainPlotProgress.lastNodeCompletingDay, npcIndex, windowType))
        {
            // Appending keeps the caller's action first in the multicast delegate, followed by the
            // segment advance and the retry. The retry uses default arguments (npc -5, no window),
            // so a following node that needs a specific NPC or location waits for a later player
            // action.
            theFinishAction += () =>
            {
                mainPlotProgress.currentSeg++;
                Debug.Log(gameData == Singleton<GameManager>.Instance.GameData);
                Debug.Log(mainPlotProgress == gameData.MainPlotProgress);
                Debug.Log($"<color=blue>完成主线部分</color>{mainPlotProgress.flowName}" + $"\n当前seg的指数{mainPlotProgress.currentSeg}");
                Debug.Log($"<color=blue>完成主线部分</color>{mainPlotProgress.flowName}" + $"\n当前seg的指数{mainPlotProgress.currentSeg}");
                TryActivateMainFlow();
                Debug.Log($"<color=blue>完成主线部分</color>{mainPlotProgress.flowName}" + $"\n当前seg的指数{mainPlotProgress.currentSeg}");

            };
            // Returns true as soon as the node starts. The continuation above runs whenever the
            // node finishes, which may be after a talk or a battle.
            flowNode.RunNode(mainPlotProgress, theFinishAction);
            return true;

        }
        else
        {
            // When the node cannot run, its boring talk plays only if requested and configured,
            // carrying the caller's finish action. The method still returns false in that case.
            if (flowNode.plotTalkInfo != null && flowNode.plotTalkInfo.boringTalkID != TalkID.NULL && isNeedRubishTalk)
            {
                var args = new StartTalkArgs();
                args.talkID = flowNode.plotTalkInfo.boringTalkID;
                args.finishAct = theFinishAction;
                EventManager.Instance.OnSendEvent("StatPlotTalk", args);
            }
        }

        return false;
    }

    /// <summary>
    /// Tries side progresses in list order and stops at the first that triggers, so at most one
    /// side node starts per call.
    /// </summary>
    private bool TryAllSideFlows(int npcIndex = -5, WindowType windowType = WindowType.NULL, bool isNeedRubishTalk = false, Action theFinishAction = null)
    {
        GameData gameData = Singleton<GameManager>.Instance.GameData;

        foreach (FlowProgress sideProgress in gameData.SidePlotProgress)
        {
            if (TryActivateSideFlow(sideProgress, npcIndex, windowType, isNeedRubishTalk, theFinishAction))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same lookup, end check and chaining as the main flow, but against allSideStories.
    /// </summary>
    public bool TryActivateSideFlow(FlowProgress flowProgress, int npcIndex = -5, WindowType windowType = WindowType.NULL, bool isNeedRubishTalk = false, Action theFinishAction = null)
    {
        StoryFlow flow = allSideStories[flowProgress.flowName];
        bool canTrig = false;
        if (flowProgress.currentSeg >= flow.nodes.Count)
        {
            Debug.LogWarning("<color=blue>支线剧情应该已经结束了</color>");
            return false;
        }

        var flowNode = flow.nodes[flowProgress.currentSeg];

        Debug.Log($"<color=cyan>{"尝试触发支线剧情 " + flow.flowName}</color>");
        if (flowNode.meetTriggerCondition(flowProgress.lastNodeCompletingDay, npcIndex, windowType))
        {
            canTrig = true;
            theFinishAction += () =>
            {
                flowProgress.currentSeg++;
                // After the last node, for example currentSeg reaching 3 in a 3-node flow, the
                // flow is reported finished. The retry below then returns false at the end check.
                if (flowProgress.currentSeg >= flow.nodes.Count)
                {
                    Singleton<GameManager>.Instance.GameData.FinishPlot(flow.flowName);
                }

                TryActivateSideFlow(flowProgress);
            };

            flowNode.RunNode(flowProgress, theFinishAction);
            // Called right after RunNode returns, which may be before the node's talk or battle
            // has finished.
            Singleton<GameManager>.Instance.GameData.PartFinished_SeriesPlot(flowProgress);
        }
        else
        {
            if (flowNode.plotTalkInfo != null && flowNode.plotTalkInfo.boringTalkID != TalkID.NULL && isNeedRubishTalk)
            {
                StartTalkArgs args = new StartTalkArgs();
                args.talkID = flowNode.plotTalkInfo.boringTalkID;
                args.finishAct = theFinishAction;
                EventManager.Instance.OnSendEvent("StatPlotTalk", args);
            }
        }
        return canTrig;
    }

    /// <summary>
    /// Retries only the first side progress with that name, and returns false when none exists.
    /// </summary>
    public bool TryActivateSideFlow(FlowName flowName)
    {
        foreach (var sideProgress in Singleton<GameManager>.Instance.GameData.SidePlotProgress)
        {
            if (sideProgress.flowName != flowName)
            {
                continue;
            }

            return TryActivateSideFlow(sideProgress);
        }

        return false;
    }

    /// <summary>
    /// Editor button. A name found among the main stories replaces the main progress; any other
    /// name is treated as a side flow and must then exist in allSideStories.
    /// </summary>
    [Button("TestFlow")]
    public void TestFlow()
    {
        var gd = Singleton<GameManager>.Instance.GameData;

        if (allMainStories.ContainsKey(testflowName))
        {
            gd.MainPlotProgress = new FlowProgress(testflowName, 0, gd.CurrentDay);
            TryActivateMainFlow();
        }
        else
        {
            FlowProgress newSiedProgress = new FlowProgress(testflowName, 0, gd.CurrentDay);
            gd.SidePlotProgress.Add(newSiedProgress);
            TryActivateSideFlow(newSiedProgress);
        }
    }

    public Dictionary<FlowName, StoryFlow> AllMainStories
    {
        get => allMainStories;
    }

    public Dictionary<FlowName, StoryFlow> AllSideStories
    {
        get => allSideStories;
    }
}
