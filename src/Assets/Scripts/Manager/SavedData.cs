/*
 * Top-level save record: gameData carries the serialized fields, and the lists hold dictionary
 * contents and NPC plot links.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SavedData
{
    public int currentMap;
    public int currentDay;
    public GameData gameData;
    public List<ItemIDAndNum> ownedItems = new List<ItemIDAndNum>();
    public List<IntIDandNum> stats = new List<IntIDandNum>();
    public List<npcInfoSavedData> npcInfoSavedDatas = new List<npcInfoSavedData>();
}
