/*
 * Empty component, plus a serializable DialogEvent wrapping Dialogue entries.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class DialogDataBase : MonoBehaviour
{
}

[System.Serializable]
public class DialogEvent
{
    public List<Dialogue> dialogE;
}
