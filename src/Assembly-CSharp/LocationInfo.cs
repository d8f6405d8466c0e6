/*
 * Inspector-serializable location window data: type, name, scene image, text, button label.
 */
using System;
using UnityEngine;

[Serializable]
public class LocationInfo
{
    public WindowType windowType;
    public string locationName;
    public Sprite sceneImg;
    public string des;
    public string btnText;
}
