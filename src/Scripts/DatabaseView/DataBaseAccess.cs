using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// 从 StreamingAssets 读取游戏数据
/// </summary>
public static class DataBaseAccess
{
    #region Data
    public static Dictionary<string, ItemBase> AllItems;
    public static Dictionary<string, CardInfo> AllMiji;
    public static Dictionary<string, SupplyInfo> AllFood;
    public static Dictionary<string, SupplyInfo> AllMedis;
    public static Dictionary<int, FellowInfo> AllFellows;
    public static Dictionary<int, FellowSkillBase> fellowSkills;
    public static Dictionary<string, MijiEffect> AllMijiEffect;
    public static Dictionary<string, SupplySkill> AllSupplySkill;
    private static Dictionary<string, Dialogue> allPlotTalks;
    #endregion

    public static void Init()
    {
        string head = GameManager.Instance.dataPathHead;

        ItemFormat items = Read<ItemFormat>(head + "Items.json");
        AllFood = items.foods.ToDictionary(x => x.ID);
        AllMedis = items.medicines.ToDictionary(x => x.ID);
        AllMiji = Read<CardFormat>(head + "Miji.json").cards.ToDictionary(x => x.ID);

        AllItems = new Dictionary<string, ItemBase>();
        foreach (ItemBase item in AllFood.Values.Concat<ItemBase>(AllMedis.Values).Concat(AllMiji.Values).Concat(items.specials))
        {
            AllItems.Add(item.ID, item);
        }

        AllFellows = Read<FellowFormat>(head + "Fellows.json").fellows.ToDictionary(x => x.npcID);
        fellowSkills = AllFellows.ToDictionary(x => x.Key, x => string.IsNullOrEmpty(x.Value.skillClass)
            ? new FellowSkillBase()
            : (FellowSkillBase)Activator.CreateInstance(Type.GetType(x.Value.skillClass)));

        allPlotTalks = Read<DialogEvent>(head + "PlotTalk.json").dialogE.ToDictionary(x => x.talkName);

        AllMijiEffect = CreateAll<MijiEffect>().ToDictionary(x => x.GetType().Name);
        AllSupplySkill = CreateAll<SupplySkill>().ToDictionary(x => x.ItemID);
    }

    public static CardInfo GetCard(string id)
    {
        return AllMiji[id];
    }

    /// <summary>
    /// 食物或药品
    /// </summary>
    public static SupplyInfo GetSupply(string id)
    {
        return AllFood.TryGetValue(id, out SupplyInfo food) ? food : AllMedis[id];
    }

    public static Dialogue GetPlotTalk(string talkName)
    {
        return allPlotTalks.TryGetValue(talkName, out Dialogue dialogue) ? dialogue : null;
    }

    private static T Read<T>(string path)
    {
        return JsonUtility.FromJson<T>(File.ReadAllText(path));
    }

    /// <summary>
    /// 每个非抽象子类一个实例
    /// </summary>
    private static IEnumerable<T> CreateAll<T>()
    {
        return typeof(T).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(T)) && !t.IsAbstract)
            .Select(t => (T)Activator.CreateInstance(t));
    }
}
