/*
 * Binds the music and effect sliders to Sound's volumes, saving each change through
 * PlayerPrefsManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPack_System : MonoBehaviour
{
    #region//value
    Slider musicSlider;
    Slider effectSlider;
    #endregion

    #region//Function
    public void InitPanel()
    {
        // musicSlider serves as the first-call flag: children are looked up and listeners added
        // once, so reopening the panel doesn't stack listeners.
        if (musicSlider == null)
        {
            musicSlider = transform.Find("Music").GetComponentInChildren<Slider>();
            effectSlider = transform.Find("Effect").GetComponentInChildren<Slider>();

            musicSlider.onValueChanged.AddListener(value =>
            {
                Singleton<Sound>.Instance.MusicVolume = value;
                PlayerPrefsManager.SetMusicVolume(value);
            });
            effectSlider.onValueChanged.AddListener(value =>
            {
                Singleton<Sound>.Instance.SFXVolume = value;
                PlayerPrefsManager.SetSFXVolume(value);
            });
        }

        // Setting value fires onValueChanged when it differs, which also writes the current volume
        // to PlayerPrefsManager.
        musicSlider.value = Singleton<Sound>.Instance.MusicVolume;
        effectSlider.value = Singleton<Sound>.Instance.SFXVolume;
    }
    #endregion
}
