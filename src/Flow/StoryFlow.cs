/*
 * Asset describing one story flow: its name, whether it is main or side, an editor note, and an
 * ordered node list indexed by segment.
 */
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/StoryFlow")]
public class StoryFlow : SerializedScriptableObject
{
    public FlowName flowName;
    public bool isMainPlot;
    [TextArea(0, 20)]
    public string note;

    public List<FlowNode> nodes;
}
