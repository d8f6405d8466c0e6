/*
 * Builds a sub-location hub window for tests: the close button and three button slots with name
 * texts are made first, then the window component on the hub object. Its fields, two sub-locations
 * and the parent's own LocationManager entry are all set before Init is called last.
 */
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

public static partial class Scenes
{
    // A sub-location hub (no "X_Y" WindowType exists yet): 八岭山 leads to 密林深处 (密林) and 后山小径 (后山).
    public static void BuildHub()
    {
        string h = "Canvas_Vary/Windows/Hub";
        Btn(h + "/Close");
        // Three button slots are made, one more than the two sub-locations registered below.
        for (int i = 0; i < 3; i++) { Btn(h + "/RightPanel/ButtonContainer/B" + i); Txt(h + "/RightPanel/ButtonContainer/B" + i + "/LocationName"); }
        var hub = Make(h, typeof(WindowBase_SubLoc)).GetComponent<WindowBase_SubLoc>();
        hub.thisWindowType = WindowType.八岭山; hub.locationType = WindowBase.LocationWindowConnectionType.SubLoc; hub.hintStr = "hint";
        Set(hub, "locationFrameSprites", Sprs(2));
        hub.subLocations = new Dictionary<WindowType, LocationInfo>();
        foreach (var (t, n) in new[] { (WindowType.密林, "密林深处"), (WindowType.后山, "后山小径") })
            hub.subLocations[t] = new LocationInfo { windowType = t, locationName = n, des = "des of " + n, btnText = "返回" };
        // The hub's own location is keyed by its window type and written before hub.Init runs.
        LocationManager.Instance.locations[WindowType.八岭山] = new LocationInfo { windowType = WindowType.八岭山, locationName = "八岭山", des = "des of 八岭山" };
        hub.Init();
    }
}
