/*
 * Root object that JsonUtility fills from Fellows.json: one list of fellow records.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FellowFormat
{
    public List<FellowInfo> fellows;
}
