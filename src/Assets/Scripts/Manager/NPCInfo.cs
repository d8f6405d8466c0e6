/*
 * Links an NPC to flows per window type. SaveLoadManager saves these links and clears them before
 * loading. Name is the CharName enum name for charIndex.
 */
using System.Collections.Generic;

public class NPCInfo
{
    public int charIndex;
    public Dictionary<WindowType, List<FlowName>> RelatedPlots = new Dictionary<WindowType, List<FlowName>>();

    public string Name => ((CharName)charIndex).ToString();

    public NPCInfo(int charIndex)
    {
        this.charIndex = charIndex;
    }

    public void AddRelatedFlow(WindowType windowType, FlowName flowName)
    {
        if (!RelatedPlots.TryGetValue(windowType, out List<FlowName> flows))
        {
            flows = new List<FlowName>();
            RelatedPlots.Add(windowType, flows);
        }

        // Each flow appears at most once per window type.
        if (!flows.Contains(flowName))
            flows.Add(flowName);
    }

    public void RemoveRelatedNode(FlowName flowName)
    {
        // Removes the flow from every window type but keeps empty lists, so RelatedPlots.Count
        // still counts them.
        foreach (var flows in RelatedPlots.Values)
        {
            flows.Remove(flowName);
        }
    }
}
