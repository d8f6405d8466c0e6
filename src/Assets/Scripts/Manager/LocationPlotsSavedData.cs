/*
 * Saved flow list for one window type of an NPC.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LocationPlotsSavedData
{
    public WindowType windowType;
    public List<FlowName> flowName = new List<FlowName>();
}
