/*
 * Pairs a stat number with a stack count, as listed on supplies.
 */
using System;

[Serializable]
public class StatAndStack
{
    public int stat;
    public int stack;
}
