/*
 * Indexes the inspector-set location list by window type, reachable through a static Instance set
 * in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocationManager : MonoBehaviour
{
    public static LocationManager Instance;

    [SerializeField] private List<LocationInfo> locationRawData;

    public Dictionary<WindowType, LocationInfo> locations;
    

    private void Awake()
    {
        Instance = this;
        Init();
    }

    private void Init()
    {
        locations = new Dictionary<WindowType, LocationInfo>();

        foreach (var locationInfo in locationRawData)
        {
            // Dictionary.Add throws if two entries share a windowType.
            locations.Add(locationInfo.windowType,locationInfo);
        }
    }
}
