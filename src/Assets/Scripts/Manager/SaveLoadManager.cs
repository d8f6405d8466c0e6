/*
 * Keeps save slots as JSON files SavedData_{slot}.json under persistentDataPath. SaveData copies
 * GameData and turns the dictionaries JsonUtility drops (items, stats, NPC plot links) into lists.
 * LoadData reverses this: it resets with Init, overwrites from JSON, re-adds the dictionary
 * entries, then rebuilds the NPC links. IsAnySavedData checks slots 0 to 4.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SaveLoadManager
{
    private const int slotCount = 5;

    private string GetPath(int slot)
    {
        return Path.Combine(Application.persistentDataPath, $"SavedData_{slot}.json");
    }

    public void SaveData(int slot)
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        GameData gd = gameManager.GameData;
        SavedData data = new SavedData
        {
            currentMap = (int)gd.CurrentMap,
            currentDay = gd.CurrentDay,
            gameData = gd
        };

        foreach (var pair in gd.OwnedItems)
            data.ownedItems.Add(new ItemIDAndNum(pair.Key, pair.Value));
        foreach (var pair in gd.Stats.stats)
            data.stats.Add(new IntIDandNum((int)pair.Key, pair.Value));

        foreach (NPCInfo npc in gameManager.nPCsManager.npcDic.Values)
        {
            // NPCs with no plot links are not saved.
            if (npc.RelatedPlots.Count <= 0)
                continue;
            var npcSaved = new npcInfoSavedData { charIndex = npc.charIndex };
            foreach (var pair in npc.RelatedPlots)
                npcSaved.npcInfos.Add(new LocationPlotsSavedData { windowType = pair.Key, flowName = new List<FlowName>(pair.Value) });
            data.npcInfoSavedDatas.Add(npcSaved);
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        // Writing to an existing slot overwrites it.
        File.WriteAllText(GetPath(slot), JsonUtility.ToJson(data));
        Debug.Log($"<color=cyan>存档{slot}</color> 第{gd.CurrentDay}天");
    }

    public void LoadData(int slot)
    {
        SavedData data = GetLoadedData(slot);
        GameManager gameManager = Singleton<GameManager>.Instance;
        GameData gd = gameManager.GameData;

        // Init clears the dictionaries and sets the stat delegates. FromJsonOverwrite then
        // replaces only the serialized fields on the same instance, so those delegates survive.
        gd.Init();
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(data.gameData), gd);
        // Add relies on Init having emptied the dictionaries; a duplicate key would throw.
        data.ownedItems.ForEach(x => gd.OwnedItems.Add(x.id, x.numbers));
        data.stats.ForEach(x => gd.Stats.stats.Add((StatType)x.id, x.numbers));

        foreach (NPCInfo npc in gameManager.nPCsManager.npcDic.Values)
            npc.RelatedPlots.Clear();
        gameManager.nPCsManager.LoadData(data.npcInfoSavedDatas);
    }

    public SavedData GetLoadedData(int slot)
    {
        string path = GetPath(slot);
        // A missing slot file gives null.
        return File.Exists(path) ? JsonUtility.FromJson<SavedData>(File.ReadAllText(path)) : null;
    }

    public bool IsAnySavedData()
    {
        for (int i = 0; i < slotCount; i++)
        {
            if (File.Exists(GetPath(i)))
            {
                return true;
            }
        }
        return false;
    }
}
