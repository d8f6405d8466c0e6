/*
 * Serializable record of how far one story flow has got: its name, current segment index and the
 * day its last node was completed.
 */
using System;

[Serializable]
public class FlowProgress
{
    public FlowName flowName;
    public int currentSeg;
    public int lastNodeCompletingDay;

    public FlowProgress(FlowName flowName, int currentSeg, int lastNodeCompletingDay)
    {
        this.flowName = flowName;
        this.currentSeg = currentSeg;
        this.lastNodeCompletingDay = lastNodeCompletingDay;
    }
}
