/*
 * Static wrappers around Unity PlayerPrefs for music volume, effect volume, resolution and play
 * count, each under its own key. Setters check the value and log an error instead of saving when
 * it is out of range. The volume and play-count getters write and return a default when their key
 * is absent, so the first read also creates the key. The resolution getter writes no default.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour
{
    private const string MUSIC_VOLUME_KEY = "music_volume";
    private const string EFFECT_VOLIME_KEY = "effect_volume";

    private const string RESOLUTION_KEY = "resolution";

    private static float defaultMusicVolume = 0.7f;
    private static float defaultSoundVolume = 0.5f;
    private const string COUNT_KEY = "times_of_play";

    /* This file contains methods related to playerPrefs  */


    //music volume related
    public static void SetMusicVolume(float volume)
    {
        // Only 0 to 1 inclusive is stored; 1.2 is rejected and the previously saved value stays.
        if (volume >= 0f && volume <= 1f)
        {
            PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, volume);
        }
        else
        {
            Debug.LogError("Master volume out of range");
        }
    }

    public static float GetMusicVolume()
    {
        if(hasMusicKey())
        {
            return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY);
        }
        else
        {
            // The default is saved as well as returned, so later calls take the HasKey branch.
            SetMusicVolume(defaultMusicVolume);
            Debug.Log("No music Key, set to dafault value: 0.5");
            return defaultMusicVolume;
        }
    }

    public static bool hasMusicKey()
    {
        return PlayerPrefs.HasKey(MUSIC_VOLUME_KEY);
    }

    //effect volume related
    public static void SetSFXVolume(float volume)
    {
        if(volume >= 0f && volume <= 1f)
        {
            PlayerPrefs.SetFloat(EFFECT_VOLIME_KEY, volume);
        }
        else
        {
            Debug.LogError("Effect Sound out of range");
        }
    }

    public  static float GetSFXVolume()
    {
        if (HasSFXKey())
        {
            return PlayerPrefs.GetFloat(EFFECT_VOLIME_KEY);
        }
        else
        {
            SetSFXVolume(defaultSoundVolume);
            Debug.Log("No Effect Sound Key, set to dafault value: 0.5");
            return defaultSoundVolume;
        }
    }
    public static bool HasSFXKey()
    {
        return PlayerPrefs.HasKey(EFFECT_VOLIME_KEY);
    }

    public static void SetResolution(int _resolution)
    {
       // Zero and negative values are refused.
       if(_resolution>0)
        {
            PlayerPrefs.SetInt(RESOLUTION_KEY, _resolution);
        }
        else
        {
            Debug.LogError("resolution is null!");
        }
    }
    public static int GetResolution()
    {
        // With no saved key GetInt returns 0, a value SetResolution never stores, so a zero result
        // means the setting was never saved.
        return PlayerPrefs.GetInt(RESOLUTION_KEY);
            
    }
    public static bool hasResolutionKey()
    {
        return PlayerPrefs.HasKey(RESOLUTION_KEY);
    }

    public static void SetTimesOfPlay(int times)
    {
        // Only positive counts are stored.
        if (times > 0)
        {
            PlayerPrefs.SetInt(COUNT_KEY, times);
        }
        else
        {
            Debug.LogError("times is null!");
        }
    }

    public static int GetTimesOfPlay()
    {
        if (HasTimesOfPlayKey())
        {
            return PlayerPrefs.GetInt(COUNT_KEY);

        }
        else
        {
            Debug.Log("no times key, default set to 1");
            // Writes the default directly rather than through SetTimesOfPlay.
            PlayerPrefs.SetInt(COUNT_KEY, 1);
            return 1;
        }
    }

    public static bool HasTimesOfPlayKey()
    {
        return PlayerPrefs.HasKey(COUNT_KEY);
    }
}
