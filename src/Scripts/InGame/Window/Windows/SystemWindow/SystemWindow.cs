/*
 * Hosts the system window's three tabs: the first two show the save/load pack in Save or Load
 * mode, and the third shows the settings pack. Tag buttons are found under Main/Tags in hierarchy
 * order, and that order sets their indices. Opening goes through the OnOpenSystemWindow event,
 * which clears the current tab and selects the first, so the window always opens on save.
 */
using UnityEngine;
public class SystemWindow : WindowBase
{
    #region//value
    
    // tags
    TagBtn_SystemPack[] tags = new TagBtn_SystemPack[3];
    TagBtn_SystemPack currentTag;


    //Controller packs
    SaveLoadPack_System saveLoadPack;
    SettingPack_System settingPack;
    #endregion
    #region//Function

    public override void Init()
    {
        base.Init();

        //get tag btns
        Transform main = transform.Find("Main");
        int index = 0;
        // The array holds three tabs, and hierarchy order decides which one is save, which is load
        // and which is settings.
        foreach (TagBtn_SystemPack tag in main.Find("Tags").GetComponentsInChildren<TagBtn_SystemPack>(true))
        {
            tag.Init(OnClickTagBtn);
            tags[index] = tag;
            tag.index = index;
            index++;
        }

        RegisterEvent("OnOpenSystemWindow");

        //get packs
        saveLoadPack = main.Find("MainBg/SavePack").GetComponent<SaveLoadPack_System>();
        saveLoadPack.Init();
        settingPack = main.Find("MainBg/SettingPack").GetComponent<SettingPack_System>();
    }

    void OnClickTagBtn(TagBtn_SystemPack tag)
    {
        // Clicking the tab that is already chosen does nothing, so its pack is not re-initialised.
        if (currentTag == tag)
        {
            return;
        }
        //change tag btns
        tag.ChooseOrUnChooseBtn(true);
        if (currentTag != null)
        {
            currentTag.ChooseOrUnChooseBtn(false);
        }
        currentTag = tag;

        //open panel
        switch (tag.index)
        {
            //save & load
            case 0:
            case 1:
                settingPack.gameObject.SetActive_Check(false);
                saveLoadPack.gameObject.SetActive(true);
                // Index 0 opens the pack in Save mode and index 1 in Load mode.
                saveLoadPack.InitPanel(tag.index == 0 ? SaveLoadPack_System.SLMode.Save : SaveLoadPack_System.SLMode.Load);
                break;

            //setting
            case 2:
                saveLoadPack.gameObject.SetActive_Check(false);
                settingPack.gameObject.SetActive(true);
                settingPack.InitPanel();
                break;

            default:
                break;
        }
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "OnOpenSystemWindow":
                InitPanel();
                break;

            default:
                break;
        }

    }

    void InitPanel()
    {
        gameObject.SetActive(true);
        if (currentTag != null)
            currentTag.ChooseOrUnChooseBtn(false);
        // Clearing currentTag first stops OnClickTagBtn from treating tab 0 as already chosen, so
        // its pack is rebuilt on every open.
        currentTag = null;
        OnClickTagBtn(tags[0]);
    }
    #endregion

}
