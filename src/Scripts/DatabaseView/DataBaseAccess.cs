/*
 * Init reads Items.json, Miji.json, Fellows.json and PlotTalk.json under the path prefix
 * GameManager.Instance.dataPathHead and builds static lookup tables, then creates one instance of
 * each concrete MijiEffect and SupplySkill subclass by reflection. Init must run before any table
 * or getter is used, since every field stays null until then. The getters differ on a missing key:
 * GetCard and GetSupply throw KeyNotFoundException, while GetPlotTalk returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
        AllFood = new Dictionary<string, SupplyInfo>();
        foreach (SupplyInfo food in items.foods)
        {
            AllFood.Add(food.ID, food);
        }
        AllMedis = new Dictionary<string, SupplyInfo>();
        foreach (SupplyInfo medicine in items.medicines)
        {
            AllMedis.Add(medicine.ID, medicine);
        }
        AllMiji = new Dictionary<string, CardInfo>();
        foreach (CardInfo card in Read<CardFormat>(head + "Miji.json").cards)
        {
            AllMiji.Add(card.ID, card);
        }

        AllItems = new Dictionary<string, ItemBase>();
        // AllItems merges the food, medicine, skill and special lists in that order;
        // Dictionary.Add throws ArgumentException if an ID appears twice, even across lists, so
        // IDs must be unique over all four.
        foreach (IEnumerable<ItemBase> part in new IEnumerable<ItemBase>[] { AllFood.Values, AllMedis.Values, AllMiji.Values, items.specials })
        {
            foreach (ItemBase item in part)
            {
                AllItems.Add(item.ID, item);
            }
        }

        AllFellows = new Dictionary<int, FellowInfo>();
        foreach (FellowInfo fellow in Read<FellowFormat>(head + "Fellows.json").fellows)
        {
            AllFellows.Add(fellow.npcID, fellow);
        }
        fellowSkills = new Dictionary<int, FellowSkillBase>();
        foreach (KeyValuePair<int, FellowInfo> pair in AllFellows)
        {
            // A fellow without skillClass gets a plain FellowSkillBase; otherwise the name is
            // looked up in this assembly and mscorlib unless assembly-qualified, and must name a
            // FellowSkillBase subclass with a public parameterless constructor. An unresolved name
            // makes Type.GetType return null, and CreateInstance then throws.
            fellowSkills.Add(pair.Key, string.IsNullOrEmpty(pair.Value.skillClass)
                ? new FellowSkillBase()
                : (FellowSkillBase)Activator.CreateInstance(Type.GetType(pair.Value.skillClass)));
        }

        allPlotTalks = new Dictionary<string, Dialogue>();
        foreach (Dialogue dialogue in Read<DialogEvent>(head + "PlotTalk.json").dialogE)
        {
            allPlotTalks.Add(dialogue.talkName, dialogue);
        }

        AllMijiEffect = new Dictionary<string, MijiEffect>();
        foreach (MijiEffect effect in CreateAll<MijiEffect>())
        {
            // Effects are keyed by their own class name, not by any field of the effect.
            AllMijiEffect.Add(effect.GetType().Name, effect);
        }
        AllSupplySkill = new Dictionary<string, SupplySkill>();
        foreach (SupplySkill skill in CreateAll<SupplySkill>())
        {
            AllSupplySkill.Add(skill.ItemID, skill);
        }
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
        // Only types in the assembly that declares T are scanned; IsSubclassOf excludes T itself,
        // and each matching type needs a public parameterless constructor for CreateInstance.
        foreach (Type t in typeof(T).Assembly.GetTypes())
        {
            if (t.IsSubclassOf(typeof(T)) && !t.IsAbstract)
            {
                yield return (T)Activator.CreateInstance(t);
            }
        }
    }
}
