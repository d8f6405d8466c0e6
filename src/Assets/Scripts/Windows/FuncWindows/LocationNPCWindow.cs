/*
 * Drives the location panel that lists up to three NPCs at the current location, their story
 * tasks, and a chat and a function button. Events arrive through Execute: OpenLocationWindow binds
 * a location window, OpenSubLocationWindow swaps in sub-location details or hands off to a plot,
 * and OnClickCloseWindow hides the panel. SetAllNPCs fills the frames, ClickOnNPC selects one and
 * LoadTask lists its tasks, ClickOnTask enables the chat button, and Chat starts the chosen flow
 * with a callback that restores the panel. The selection fields, thisWindowType and
 * activatedWindowBase are shared across these steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;


public class LocationNPCWindow : MonoBase
{
    /// <summary>
    /// Frame sprites: index 0 is the normal frame and index 1 the selected one.
    /// </summary>
    [SerializeField]
    private Sprite[] npcFrames;

    /// <summary>
    /// Portraits by character index; they take priority over SpriteManager's chat figure.
    /// </summary>
    public Dictionary<int, Sprite> npcProtrait;

    /// <summary>
    /// The three frame views built in InitNPCs, filled from slot 0 onward by SetAllNPCs.
    /// </summary>
    List<NPCView> nPCs;
    NPCView currentChosenNPC;

    List<TaskView> tasks;

    Image sceneImg;
    Text locationDes;
    /// <summary>
    /// Location description kept separately so SetAllNPCs can reset the text before appending a
    /// hint.
    /// </summary>
    string desStr;
    Text locationTitle;
    Button chatBtn;
    Button functionBtn;
    Text functionBtnName;

    Transform rightPack;
    Transform leftPack;

    

    /// <summary>
    /// Location window that opened this panel; its connection type and flags decide the
    /// function-button behaviour.
    /// </summary>
    WindowBase activatedWindowBase;
    Transform taskPack, btnPack;
    Transform taskTitle;
    /// <summary>
    /// -5 means no task chosen; Chat indexes tasks with this value, so the chat button must stay
    /// non-interactable until ClickOnTask runs.
    /// </summary>
    int chosenTaskIndex = -5;


    /// <summary>
    /// Location currently shown; while a sub-location is open it differs from
    /// activatedWindowBase.thisWindowType.
    /// </summary>
    WindowType thisWindowType;
    NPCManager nPCsManager;

    public override void Init()
    {
        base.Init();
        
        rightPack = transform.Find("RightPack");
        leftPack = transform.Find("LeftPack");

        sceneImg = leftPack.transform.Find("SceneImageBG/SceneImage").GetComponent<Image>();
        locationDes = rightPack.transform.Find("LocationDesPack/Des").GetComponent<Text>();
        locationTitle = transform.Find("Title").GetComponent<Text>();

        InitNPCs();
        InitBtnPack();
        InitTasks();
        // These three events are handled in Execute.
        base.RegisterEvent(EventCode.OpenLocationWindow);
        base.RegisterEvent(EventCode.OpenSubLocationWindow);
        base.RegisterEvent(EventCode.OnClickCloseWindow);


        // Starts hidden; CloseWindow acts only while the object is active.
        CloseWindow();
    }

    void InitNPCs()
    {
        nPCs = new List<NPCView>();
        Transform frames = leftPack.transform.Find("NPCs");
        // Exactly three frames are read, children 0 to 2 of NPCs.
        for (int i = 0; i < 3; i++)
        {
            NPCView thisNPC = new NPCView();
            var thisFrameTrans = frames.GetChild(i);
            thisNPC.frameImg = thisFrameTrans.GetComponent<Image>();
            thisNPC.hpImg = thisFrameTrans.Find("Mask/SpriteImg").GetComponent<Image>();
            thisNPC.name = thisFrameTrans.Find("CharName").GetComponent<Text>();

            nPCs.Add(thisNPC);

            // Copied per iteration so each click lambda keeps its own index rather than the loop
            // variable's final value.
            var thisIndex = i;
            var thisFrameTrigger = thisNPC.frameImg.GetComponent<EventTriggerScriptable>();
            thisFrameTrigger.SetClickAction(() => { ClickOnNPC(thisIndex); });
        }
    }

    void InitTasks()
    {
        taskPack = rightPack.transform.Find("TaskPacK");
        var taskList = taskPack.Find("TaskList");
        taskTitle = taskPack.transform.Find("TaskTitle");
        // One TaskView per TaskList child, so the child count caps how many tasks an NPC can list.
        var taskCount = taskList.childCount;
        tasks = new List<TaskView>();

        for (int i = 0; i < taskCount; i++)
        {
            var index = i;
            TaskView thisTask = new TaskView
            {
                taskName = taskList.GetChild(i).GetComponentInChildren<Text>(true),
                taskBtn = taskList.GetChild(i).GetComponent<Button>()
            };
            thisTask.taskBtn.onClick.AddListener(() => { ClickOnTask(index); });
            tasks.Add(thisTask);
        }
    }

    void InitBtnPack()
    {
        btnPack = rightPack.transform.Find("ButtonPack");
        chatBtn = btnPack.Find("ChatBtn").GetComponent<Button>();
        chatBtn.onClick.AddListener(Chat);
        functionBtn = btnPack.Find("FunctionBtn").GetComponent<Button>();
        functionBtn.onClick.AddListener(ClickFunctionBtn);
        functionBtnName = functionBtn.transform.GetComponentInChildren<Text>();
    }




    void OpenWindow(WindowBase thisWindow)
    {
        gameObject.SetActive(true);
        currentChosenNPC = null;
        activatedWindowBase = thisWindow;
        thisWindowType = activatedWindowBase.thisWindowType;
        // Scene, description, title and button text come from LocationManager's entry for this
        // window type.
        var locationInfo = LocationManager.Instance.locations[thisWindow.thisWindowType];
        sceneImg.sprite = locationInfo.sceneImg;
        desStr = locationInfo.des;
        locationTitle.text = locationInfo.locationName;

        functionBtnName.text = locationInfo.btnText;
        rightPack.gameObject.SetActive(true);
        leftPack.gameObject.SetActive(true);
        // Task and button packs stay hidden until an NPC is clicked.
        taskPack.gameObject.SetActive(false);
        btnPack.gameObject.SetActive(false);
        chosenTaskIndex = -5;
        
        // All frames are hidden first; SetAllNPCs then shows only the ones it fills.
        CloseNPC();
        SetAllNPCs();
    }


    /// <summary>
    /// Chat's callback calls this after a flow ends; it keeps the scene and texts but re-lists
    /// NPCs, since the plot NPCs here may have changed.
    /// </summary>
    void RefreshWindow()
    {
        gameObject.SetActive(true);

        taskPack.gameObject.SetActive(false);
        btnPack.gameObject.SetActive(false);

        currentChosenNPC = null;
        chosenTaskIndex = -5;

        foreach(var npc in nPCs)
        {
            npc.frameImg.sprite = npcFrames[0];
            npc.frameImg.gameObject.SetActive(false);
        }

        SetAllNPCs();
    }

    /// <summary>
    /// Execute has already set thisWindowType to the sub-location, so SetAllNPCs looks up NPCs for
    /// it.
    /// </summary>
    private void OpenSubLocWindow(LocationInfo info)
    {
        taskPack.gameObject.SetActive(false);
        btnPack.gameObject.SetActive(false);
        currentChosenNPC = null;
        chosenTaskIndex = -5;

        sceneImg.sprite = info.sceneImg;
        desStr = info.des;
        locationTitle.text = info.locationName;
        functionBtnName.text = info.btnText;
        foreach (var npc in nPCs)
        {
            npc.frameImg.sprite = npcFrames[0];
            npc.frameImg.gameObject.SetActive(false);
        }

        CloseNPC();
        SetAllNPCs();
    }

    void SetAllNPCs()
    {
        nPCsManager = Singleton<GameManager>.Instance.nPCsManager;
        var gd = Singleton<GameManager>.Instance.GameData;
        // Resetting to desStr keeps a hint appended earlier from piling up.
        locationDes.text = desStr;

        int thisNPCIndex = 0;

        NPCInfo intrinsicNPCInfo;
        // The location's fixed NPC, if any, always takes slot 0.
        if (nPCsManager.intrinsicNpcs.TryGetValue(thisWindowType, out intrinsicNPCInfo))
        {
            Sprite thisSprite;
            // A portrait in npcProtrait wins; otherwise the chat figure from SpriteManager is
            // used.
            if (npcProtrait.ContainsKey(intrinsicNPCInfo.charIndex))
                thisSprite = npcProtrait[intrinsicNPCInfo.charIndex];
            else
            {
                thisSprite = SpriteManager.Instance.GetCharChatFig(intrinsicNPCInfo.charIndex);
            }
            nPCs[thisNPCIndex].SetNPc(intrinsicNPCInfo, thisSprite);
            thisNPCIndex++;
        }
        

        // Plot NPCs follow in list order, skipping the fixed NPC so it is not shown twice; the
        // total must not exceed the three frames.
        if (gd.ShownPlotNPCs.TryGetValue(thisWindowType, out List<int> plotNpcOnThis))
        {
            if (plotNpcOnThis != null && plotNpcOnThis.Count > 0)
            {
                foreach (var thisNPCIndexNumber in plotNpcOnThis)
                {
                    if (intrinsicNPCInfo != null && thisNPCIndexNumber == intrinsicNPCInfo.charIndex) continue;
                    var thisNPCInfo = nPCsManager.npcDic[thisNPCIndexNumber];
                    Sprite thisSprite;
                    if (npcProtrait.ContainsKey(thisNPCIndexNumber))
                        thisSprite = npcProtrait[thisNPCIndexNumber];
                    else
                    {
                        thisSprite = SpriteManager.Instance.GetCharChatFig(thisNPCIndexNumber);
                    }
                    Debug.Log(thisNPCIndexNumber);
                    nPCs[thisNPCIndex].SetNPc(thisNPCInfo, thisSprite);
                    thisNPCIndex++;
                }
            }
        }
        else
        {
            //显示提示消息
            if (activatedWindowBase.locationType == WindowBase.LocationWindowConnectionType.NoFunc)
            {
                // With no plot-NPC entry for this location a yellow hint is appended: NoFunc
                // windows supply their own hint, and a sub-location view takes the hint from the
                // window cast to WindowBase_SubLoc.
                WindowBase_NoFunction thisWindow = (WindowBase_NoFunction)activatedWindowBase;
                locationDes.text += $"\n<color=yellow>({thisWindow.hintStr})</color>";
            }
            else if (activatedWindowBase.thisWindowType != thisWindowType)
            {
                WindowBase_SubLoc thisWindow = (WindowBase_SubLoc)activatedWindowBase;
                locationDes.text += $"\n<color=yellow>({thisWindow.hintStr})</color>";
            }
        }
    }

    void CloseWindow()
    {
        // Repeated close requests do nothing once hidden.
        if (!gameObject.activeSelf) return;
        gameObject.SetActive(false);
        
        CloseNPC();
    }

    void CloseNPC()
    {
        currentChosenNPC = null;
        foreach (var npc in nPCs)
        {
            npc.frameImg.sprite = npcFrames[0];
            npc.frameImg.gameObject.SetActive(false);
        }
    }
    void ClickOnNPC(int index)
    {
        // Clicking the already selected NPC does nothing.
        if (currentChosenNPC == nPCs[index]) return;
        if (currentChosenNPC != null)
            currentChosenNPC.frameImg.sprite = npcFrames[0];

        // Any chosen task belongs to the previous NPC, so the choice is cleared.
        chosenTaskIndex = -5;
        currentChosenNPC = nPCs[index];
        currentChosenNPC.frameImg.sprite = npcFrames[1];
        

        // For the location's fixed NPC, a non-chatable window skips the task panel and performs
        // the function button's action directly.
        if(nPCsManager.intrinsicNpcs.ContainsKey(thisWindowType) && nPCsManager.intrinsicNpcs[thisWindowType] == nPCs[index].info)
        {
            if (!activatedWindowBase.IsNPCChatable)//自动点击功能按键
            {
                ClickFunctionBtn();
                return;
            }
            else functionBtn.gameObject.SetActive(true);
        }
        else if(activatedWindowBase.locationType == WindowBase.LocationWindowConnectionType.SubLoc)
        {
            // In a sub-location window every NPC shows the function button; elsewhere it is hidden
            // for NPCs other than the fixed one.
            functionBtn.gameObject.SetActive(true);
        }
        else
        {
            functionBtn.gameObject.SetActive(false);
        }

        

        activatedWindowBase.OnClickNPCBtn();


        rightPack.gameObject.SetActive(true);
        taskPack.gameObject.SetActive(true);
        btnPack.gameObject.SetActive(true);
        LoadTask(index);
        Singleton<Sound>.Instance.PlayEffect("点选标签");
    }



    void LoadTask(int index)
    {
        chatBtn.gameObject.SetActive(false);
        taskTitle.gameObject.SetActive(false);
        int shownTaskCount = 0;
        // Tasks are the NPC's related flows for this location; with none, the title and chat
        // button stay hidden.
        if (nPCs[index].info.RelatedPlots.ContainsKey(thisWindowType))
        {
            foreach (var name in nPCs[index].info.RelatedPlots[thisWindowType])
            {
                Debug.Log(name);
                tasks[shownTaskCount].taskBtn.gameObject.SetActive(true);
                taskTitle.gameObject.SetActive(true);
                tasks[shownTaskCount].flowName = name;
                var newName = name.ToString();
                // A name like A_B is shown as A(B); any parts after the second are dropped.
                var splitName = newName.Split('_');
                if (splitName.Length > 1)
                {
                    newName = $"{splitName[0]}({splitName[1]})";
                }
                tasks[shownTaskCount].taskName.text = newName;
                chatBtn.gameObject.SetActive(true);
                // Chat is shown but disabled until a task is clicked.
                chatBtn.interactable = false;
                shownTaskCount++;
            }
            
        }


        // Slots left over from a previous NPC are hidden.
        for (int i = shownTaskCount; i < tasks.Count; i++)
        {
            tasks[i].taskBtn.gameObject.SetActive(false);
        }
    }

    void ClickOnTask(int index)
    {
        if (chosenTaskIndex == index)
            return;
        chosenTaskIndex = index;
        chatBtn.interactable = true;
    }


    void Chat()
    {
        // Both windows are hidden while the flow runs; act brings them back and refreshes the NPC
        // list.
        gameObject.SetActive(false);
        activatedWindowBase.gameObject.SetActive(false);

        Action act = () => {
            RefreshWindow();
            activatedWindowBase.gameObject.SetActive(true);
        };

        // The task is the main plot when its flow name matches the main progress; otherwise its
        // side progress is looked up by that name.
        if (Singleton<GameManager>.Instance.GameData.MainPlotProgress.flowName == tasks[chosenTaskIndex].flowName)
        {
            StoryFlowSystem.Instance.TryActivateMainFlow(currentChosenNPC.info.charIndex, thisWindowType, true, act);
        }
        else
        {
            var thisFlow = Singleton<GameManager>.Instance.GameData.PickProgressFromSide(tasks[chosenTaskIndex].flowName);
            StoryFlowSystem.Instance.TryActivateSideFlow(thisFlow, currentChosenNPC.info.charIndex, thisWindowType, true, act);
        }
    }

    void ClickFunctionBtn()
    {
        activatedWindowBase.OnClickFunctionBtn();
        // After the window runs its action, the panel layout follows the connection type.
        switch (activatedWindowBase.locationType)
        {
            case WindowBase.LocationWindowConnectionType.RightPack:
                rightPack.gameObject.SetActive(false);
                break;
            case WindowBase.LocationWindowConnectionType.FullPack:
                rightPack.gameObject.SetActive(false);
                leftPack.gameObject.SetActive(false);
                break;
            // A sub-location switch re-lists NPCs for the now-current location.
            case WindowBase.LocationWindowConnectionType.SubLoc:
                taskPack.gameObject.SetActive(false);
                btnPack.gameObject.SetActive(false);
                CloseNPC();
                SetAllNPCs();
                break;
        }
    }



    public override void Execute(string eventcode, object args)
    {
        switch(eventcode)
        {
            case EventCode.OpenLocationWindow:
                OpenWindow((WindowBase)args);
                break;
            case EventCode.OpenSubLocationWindow:
                LocationInfo info = (LocationInfo)args;
                // Set before the plot check and OpenSubLocWindow so both use the sub-location
                // type.
                thisWindowType = info.windowType;

                // -5 is passed as the character index; if a plot starts, the location window is
                // hidden instead of showing the sub-location.
                if (StoryFlowSystem.Instance.TryActivatePlots(-5, info.windowType, false))
                {
                    activatedWindowBase.gameObject.SetActive(false);
                    activatedWindowBase.OnClickHide();
                } else
                    OpenSubLocWindow(info);
                break;
            case EventCode.OnClickCloseWindow:
                CloseWindow();
                break;
        }
    }
}


/// <summary>
/// View over one NPC frame: portrait, frame image, name and the NPC it shows.
/// </summary>
public class NPCView
{
    public NPCInfo info;
    public Image hpImg;
    public Image frameImg;
    public Text name;

    /// <summary>
    /// Fills the frame and makes it visible; frames are hidden again only by CloseNPC,
    /// RefreshWindow or OpenSubLocWindow.
    /// </summary>
    public void SetNPc(NPCInfo _info, Sprite npcSprite)
    {
        hpImg.sprite = npcSprite;
        info = _info;
        name.text = _info.Name;
        frameImg.gameObject.SetActive(true);
    }
}

/// <summary>
/// One task row; flowName is the story flow Chat starts when this row is chosen.
/// </summary>
public class TaskView
{
    public Text taskName;
    public Button taskBtn;
    public FlowName flowName;
}
