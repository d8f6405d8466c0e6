/*
 * Mission log window with two tabs (0 main and 1 side missions), a title list and a step panel.
 * Opening the window resets both tab sprites and selects tab 0 without a sound. Choosing a tab
 * clears the steps and reloads the title list for that kind of mission; clicking a title replaces
 * the shown steps with that mission's.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionWindow : WindowBase
{

    Button[] tagButtons;

    TitleList_MissionWindow titleListMissionWindow;
    StepPart_MissionWindow stepPartMissionWindow;

    int chosenTag = -5;

    public override void Init()
    {
        base.Init();

        // Only the first two buttons under Tags get listeners, so at least two must exist.
        tagButtons = transform.Find("Tags").GetComponentsInChildren<Button>(true);
        tagButtons[0].onClick.AddListener(() => { OnClickTag(0); });
        tagButtons[1].onClick.AddListener(() => { OnClickTag(1); });

        stepPartMissionWindow = transform.Find("StepPart").GetComponent<StepPart_MissionWindow>();
        titleListMissionWindow = transform.Find("TitleList").GetComponent<TitleList_MissionWindow>();

        // The title list reports clicks back through OnClickTitle.
        titleListMissionWindow.Init(OnClickTitle);
        stepPartMissionWindow.Init();
    }

    void InitPanel()
    {
        // Reset sets chosenTag to -5, so the following OnClickTag(0) is not skipped by its
        // same-tag check.
        Reset();

        stepPartMissionWindow.InitPanel();

        OnClickTag(0,false);
    }

    protected override void OpenWindow()
    {
        base.OpenWindow();

        InitPanel();
    }

    /// <summary>
    /// index: 0 为主线任务 1 为支线任务
    /// </summary>
    /// <param name="index"></param>
    void OnClickTag(int index, bool isNeedSound = true)
    {
        // Clicking the tab that is already active does nothing, not even the sound.
        if (index == chosenTag)
        {
            return;
        }

        if (chosenTag >= 0)
        {
            // tagSprite[0] is the idle look and tagSprite[1] the selected one.
            tagButtons[chosenTag].GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[0];

        }

        tagButtons[index].GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[1];

        chosenTag = index;

        // Either branch clears the steps first, so steps from the other tab never stay visible.
        if (index == 0)
        {
            ClearStep();
            OpenMainMissionTitle();

        }
        else
        {
            ClearStep();
            OpenSideMissionTitle();

        }


        if (isNeedSound)
        {
            Singleton<Sound>.Instance.PlayEffect("点选标签");
        }
    }

    void Reset()
    {
        for (int i = 0; i < tagButtons.Length; i++)
        {
            tagButtons[i].GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[0];
        }

        chosenTag = -5;
    }


    void OnClickTitle(StoryStepInfo_Mission stepInfo)
    {
        stepPartMissionWindow.ClearStep();
        stepPartMissionWindow.ShowSteps(stepInfo);
    }

    void OpenMainMissionTitle()
    {
        titleListMissionWindow.InitPanel(true);
    }

    void OpenSideMissionTitle()
    {
        titleListMissionWindow.InitPanel(false);
    }

    void ClearStep()
    {
        stepPartMissionWindow.ClearStep();
    }

}
