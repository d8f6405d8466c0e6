/*
 * Keeps two registries of NPCInfo. intrinsicNpcs maps each functional location window to its fixed
 * NPC, and one NPCInfo can serve several windows. npcDic maps every known NPC index to its single
 * NPCInfo. Plot NPCs enter through AddNewPlotNPC, which reuses or creates the NPCInfo, records the
 * flow on it and appends the index to GameData.ShownPlotNPCs for that window.
 * RemoveNPCFromLocation undoes both, and LoadData replays saved flows through the same add path,
 * so it relies on Init having filled npcDic first.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCManager
{
    /// <summary>
    /// The same NPCInfo may sit under several window keys, as with the NPC registered for two
    /// tavern windows.
    /// </summary>
    public Dictionary<WindowType, NPCInfo> intrinsicNpcs = new Dictionary<WindowType, NPCInfo>();

    public Dictionary<int, NPCInfo> npcDic = new Dictionary<int, NPCInfo>();

    public void Init()
    {
        // Clearing first lets Init run again; otherwise the Add calls below would throw on keys
        // already present.
        npcDic.Clear();
        intrinsicNpcs.Clear();

        //声明npc基本信息  传入所在地点

        //酒馆
        CreateIntrinsicNPC(6, WindowType.八方酒馆, WindowType.来福客栈);

        //铁匠
        CreateIntrinsicNPC(15, WindowType.铁匠铺);

        //武馆
        CreateIntrinsicNPC(18, WindowType.武馆, WindowType.武馆2);

        //药馆
        CreateIntrinsicNPC(25, WindowType.药庐);

        CreateIntrinsicNPC(1001, WindowType.寒潭);
        //前期装饰性创建的NPc可以写在这 例如十里渡口渡船人  置于flow的收集

        CreateIntrinsicNPC(1002, WindowType.密林);
        CreateIntrinsicNPC(1003, WindowType.后山);
        CreateIntrinsicNPC(1004, WindowType.集市,WindowType.集市2);
        CreateIntrinsicNPC(1000, WindowType.驿站);
        CreateIntrinsicNPC(1005, WindowType.渡口);
        CreateIntrinsicNPC(1006, WindowType.铁匠铺2);

        //药铺
        CreateIntrinsicNPC(1007, WindowType.药铺);
        CreateIntrinsicNPC(1008, WindowType.荆棘林);
        CreateIntrinsicNPC(1009, WindowType.八岭山);
    }
    //内部创建的npc用于四大基本功能 通过传入windowtype内部完成和intrinsicString 的对应
    private void CreateIntrinsicNPC(int npcIndex,  params WindowType[] windowTypes)
    {
        // One object goes under every window passed, so anything recorded on it is seen from all
        // those locations; a window or index already present makes Add throw.
        NPCInfo npc = new NPCInfo(npcIndex);
        for(int i = 0; i < windowTypes.Length; i++)
        {
            intrinsicNpcs.Add(windowTypes[i], npc);
        }
        npcDic.Add(npcIndex, npc);
    }

    private NPCInfo CreateNPC(int npcIndex, WindowType windowType, bool isFunctional)
    {
        NPCInfo npc = new NPCInfo(npcIndex);
        // Non-functional NPCs go only into npcDic and never become a window's NPC.
        if (isFunctional)
        {
            intrinsicNpcs.Add(windowType, npc);
        }
        npcDic.Add(npcIndex, npc);
        return npc;
    }

    /// <summary>
    /// 当某个npc被所属任务添加时 flow启动时需要将npc添加到地点background的容器当中
    /// </summary>
    /// <param name="npcIndex"></param>
    /// <param name="windowType"></param>
    /// <param name="flowName"></param>
    public void AddNewPlotNPC(int npcIndex, WindowType windowType, FlowName flowName)
    {
        NPCInfo npc = null;

        if (npcDic.ContainsKey(npcIndex))
        {
            //npc已经被记录过 往里面添加信息
            npc = npcDic[npcIndex];
        }
        else //npc未被记录过 新创建一个
        {
            // Created as non-functional, so a plot NPC never takes a window's intrinsic role.
            npc = CreateNPC(npcIndex, windowType, false);
        }

        npc.AddRelatedFlow(windowType, flowName);

        Debug.Log(string.Format("<color=yellow>添加npc信息</color>: 地点: {0}  任务: {1}  人物: {2}", windowType, flowName, npc.Name));

        // Each call appends, so the same index added twice for one window appears twice in that
        // window's list.
        PutPlotNPCToLocation(npcIndex, windowType);
    }

    private void PutPlotNPCToLocation(int npcIndex, WindowType windowType)
    {
        Dictionary<WindowType, List<int>> shownPlotNPCs = Singleton<GameManager>.Instance.GameData.ShownPlotNPCs;
        if (!shownPlotNPCs.ContainsKey(windowType))
        {
            shownPlotNPCs.Add(windowType, new List<int>() { npcIndex });
        }
        else
        {
            List<int> indexes = shownPlotNPCs[windowType];
            indexes.Add(npcIndex);
        }
    }

    /// <summary>
    /// flow结束 还需记录自身信息
    /// </summary>
    /// <param name="index"></param>
    /// <param name="windowType"></param>
    /// <param name="flowName"></param>
    public void RemoveNPCFromLocation(int index, WindowType windowType, FlowName flowName)
    {
        Dictionary<WindowType, List<int>> shownPlotNPCs = Singleton<GameManager>.Instance.GameData.ShownPlotNPCs;
        #region 排错
        if (!npcDic.ContainsKey(index))
        {
            Debug.LogError("cuowu");
            return;
        }

        if (!shownPlotNPCs.ContainsKey(windowType) || !shownPlotNPCs[windowType].Contains(index))
        {
            Debug.LogError("必然错误");
        }
        #endregion

        // List.Remove drops only the first occurrence; when the list empties, the window key is
        // removed, so ShownPlotNPCs keeps no empty lists.
        shownPlotNPCs[windowType].Remove(index);

        if (shownPlotNPCs[windowType].Count <= 0)
        {
            shownPlotNPCs.Remove(windowType);
        }

        npcDic[index].RemoveRelatedNode(flowName);

        Debug.Log(string.Format("<color=yellow>删除npc信息</color>: 地点: {0}  任务: {1}  人物: {2}", windowType, flowName, npcDic[index].Name));
    }

    /// <summary>
    /// 第二天结束记录将状态加载进来
    /// </summary>
    /// <param name="loadedDataNpcSavedInfo"></param>
    public void LoadData(List<npcInfoSavedData> loadedDataNpcSavedInfo)
    {
        Debug.Log(npcDic.Count);
        // Every flow of every saved location becomes one AddNewPlotNPC call; an NPC with two flows
        // at one window is listed there twice.
        foreach (var npcInfoSaved in loadedDataNpcSavedInfo)
        {
            foreach (var locs in npcInfoSaved.npcInfos)
            {
                //创建npc  属于任务的全部加入
                foreach (var flow in locs.flowName)
                {
                    AddNewPlotNPC(npcInfoSaved.charIndex, locs.windowType, flow);
                }
            }
        }
    }
}
