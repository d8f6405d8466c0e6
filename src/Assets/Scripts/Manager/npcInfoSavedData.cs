/*
 * Saved form of one NPC: character index and per-window flows.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class npcInfoSavedData
{
    public int charIndex;
    public List<LocationPlotsSavedData> npcInfos = new List<LocationPlotsSavedData>();
}
