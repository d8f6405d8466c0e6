/*
 * Holds the game's persistent state and carries it across scene changes. Init, run once by the
 * surviving singleton, sets screen and frame limits, events, database, game data, saving and the
 * story system, then subscribes to scene loads. OnSceneLoaded dispatches by build index to menu,
 * battle or map setup. Pending values (enemyIndex, upcomingFlowNode, loadingIndex) are stored
 * before a scene change and consumed by the handler of the scene that follows. NextDay applies
 * daily upkeep, unlocks, saving and plot activation from a black-screen callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using Sirenix.OdinInspector;
/// <summary>
/// Start settings for a fresh game, read when a map scene loads with no save slot requested.
/// </summary>
[Serializable]
public class ProcessingDataBlock
{
    public FlowName startingFlowName = FlowName.风起安永镇;
    public int startDay;
    public int currentMainPlotSeg;
    
    
    /// <summary>
    /// Cleared at the start of each new day in NextDay.
    /// </summary>
    [ToggleLeft] public bool IsMetEnemy;

    public ProcessingDataBlock()
    {
        startDay = 1;
        currentMainPlotSeg = 0;
    }
}

/// <summary>
/// Extra battle setup applied by DealWithBattleTesting while isTesting is on.
/// </summary>
[Serializable]
public class TestingDatablock
{
    [ToggleLeft] public bool isTesting=true;
    public int enemyIndex;
    public List<int> fellows;
    public List<string> takenCards;
    public List<ItemIDAndNum> takenItems;
}

public class GameManager : Singleton<GameManager>//GameManager作为和系统接口
{
    #region Field

    public Platform platform;
    private SceneControl sceneControl;
    private UIManager_Vary uimanager_Vary;
    private UIManager_StartMenu uIManager_StartMenu;
    public NPCManager nPCsManager;
    
    private GameMode gameMode;
    [SerializeField] private GameData gameData;
    public ProcessingDataBlock tempDataBlock;
    public TestingDatablock tesingDB;
    public BattleFlow upcomingFlowNode;

    private SaveLoadManager saveLoadManager;
    
    public string dataPathHead;
    
    /// <summary>
    /// -5 means no save to load; LoadScene stores the requested slot and LoadData resets it after
    /// loading.
    /// </summary>
    private int loadingIndex = -5;

    [ReadOnly]
    public bool isFirstTimeGame=true;

    #endregion

    #region Property

    public GameData GameData
    {
        get { return gameData; }
        set { gameData = value; }
    }

    public GameMode GameMode
    {
        get { return gameMode; }
    }

    /// <summary>
    /// -5 means no enemy chosen; battle testing replaces a negative value with tesingDB.enemyIndex.
    /// </summary>
    private int enemyIndex = -5;

    public int EnemyIndex
    {
        get { return enemyIndex; }
    }
    
    
    #endregion

    #region Standard Functions

    protected override void Awake()
    {
        base.Awake();
        
        // Only the instance the singleton kept runs Init, so adding EventManager and subscribing
        // to sceneLoaded are not repeated by duplicates.
        if (Instance == this)
        {
            Init();
        }
    }
    

    #endregion

    #region Load Scene Start

    private void UponLoadInMenuScene()
    {
        ClearEvents();
        
        // ----------------------------------UI Preparer
        uIManager_StartMenu = GameObject.Find("Canvas").GetComponent<UIManager_StartMenu>();
        uIManager_StartMenu.Init();

        // Returning to the menu drops any pending battle and rebuilds NPCs and game data.
        enemyIndex = -5;
        upcomingFlowNode = null;
        nPCsManager = new NPCManager();
        nPCsManager.Init();
        gameData.Init();
    }

    private void UponLoadInGameScene(SceneControl.SceneName sceneName)
    {
        
        ClearEvents();

        // Slots of 5 or more are only logged; loading still goes ahead.
        if (loadingIndex>=5)
        {
            Debug.LogError("somethign wrong here");
        }

        // A requested slot wins; otherwise only a first game seeds progress and day from
        // tempDataBlock, and any other case keeps the current gameData.
        if (loadingIndex>=  0)  //if load from data 
        {
            LoadData(loadingIndex);
        }
        else if (isFirstTimeGame)
        {
            gameData.MainPlotProgress = new FlowProgress(tempDataBlock.startingFlowName,tempDataBlock.currentMainPlotSeg,0);
            gameData.CurrentDay = tempDataBlock.startDay;
        }

        uimanager_Vary = GameObject.Find("Canvas_Vary").GetComponent<UIManager_Vary>();
        uimanager_Vary.Init();
        GameObject.Find("Canvas_Static").GetComponent<UIManagerStatic>().Init();
        
        Sound.Instance.PlayBgMusic("Eastern");
        enemyIndex = -5;
        SendEvent("EnterGameScene");
        
        // A battle started with a flow node resolves it once the map scene is back, then clears it
        // so it runs only once.
        if (upcomingFlowNode == null)
        {
            Debug.Log($"<color=cyan>{"upcomingnode 是空"}</color>");
            return;
        }
        
        upcomingFlowNode.NodeResult();
        upcomingFlowNode = null;
    }

    private void UponLoadInBattleScene()
    {
        // Runs first so a test enemyIndex is in place before the StartBattle event carries it.
        DealWithBattleTesting();
        FindObjectOfType<BattleSceneControl>().Init();
        // The event is sent only when the active scene is named Battle.
        if (sceneControl.GetCurrentScene() == "Battle")
        {
            SendEvent("StartBattle", enemyIndex);
        }
    }

    public void ClearEvents()
    {
        EventManager.Instance.ClearEvents();
    }

    #endregion

    #region Data Management

    public void LoadData(int savedDataIndex=0)
    {
        saveLoadManager.LoadData(savedDataIndex);
        // Clears the pending slot so a later scene load doesn't load it again.
        loadingIndex = -5;
    }

    public SavedData GetSavedData(int savedDataIndex=0)
    {
        return saveLoadManager.GetLoadedData(savedDataIndex);
    }

    public void SaveData( int savedDataIndex=0)
    {
        saveLoadManager.SaveData(savedDataIndex);
    }

    public bool IsAnySavedDate()
    {
        return saveLoadManager.IsAnySavedData();
    }

    #endregion

    #region Custom Functions



    public override void Init()
    {
        base.Init();
        //避免跑图，大屏幕卡死，限制长宽比 高度   
        if (Screen.width / (float) Screen.height < 1.6f)
        {
            Screen.SetResolution(Screen.width, (int) (Screen.width * 9f / 16f), true);
            Screen.fullScreen = true;
        }
        
        Application.targetFrameRate = 40; //帧数 降低

        upcomingFlowNode = null;
        
        if (platform == Platform.PC)
        {
            dataPathHead = StaticData.streamAssetFolder_PC;
        }
        else
        {
            dataPathHead = StaticData.streamAssetFolder_Android;
        }
        var evenetManager = gameObject.AddComponent<EventManager>();
        evenetManager.Init();// ----------------------------------Manager
        transform.localScale = Vector2.one;
        DataBaseAccess.Init();
        
        
        gameData = new GameData();
        gameData.Init(); //初始化完毕
        
        saveLoadManager = new SaveLoadManager();
        

        // A tempDataBlock set in the inspector is kept; a new one is made only when none exists.
        if (tempDataBlock==null)
        {
            tempDataBlock = new ProcessingDataBlock();
        }
        
        sceneControl = new SceneControl();
        
        //监听场景
        SceneManager.sceneLoaded+= OnSceneLoaded;
        
        // StoryFlowSystem must sit on this same GameObject, or GetComponent gives null and Init
        // fails.
        var flowManager = gameObject.GetComponent<StoryFlowSystem>();
        flowManager.Init();

        
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) //监听场景加载
    {
        //在加载是回收内存
        System.GC.Collect();
        // Every scene load also forces a garbage collection and frees unreferenced assets.
        Resources.UnloadUnusedAssets();
        Debug.Log($"<color=cyan>{"加载到场景" + scene.buildIndex}</color>");
        // Build indices follow SceneName's member order: 0 Start, 1 Main, 2 Battle, 3 Main2; any
        // other index does nothing.
        switch (scene.buildIndex)
        {
            //从主菜单加载
            case 0:
            UponLoadInMenuScene();
            break;
            //从关卡加载
            case 2: 
               UponLoadInBattleScene();
            break;
            case 1: case 3:
                // The map switches before map-scene setup runs; a scene with no entry keeps the
                // current map.
                if (StaticData.MapOfScene.TryGetValue((SceneControl.SceneName) scene.buildIndex, out var map))
                {
                    gameData.ChangeCurrentMap(map);
                }
                
                UponLoadInGameScene((SceneControl.SceneName) scene.buildIndex);
                break;

           
        }
        
    }

    public void NextDay()
    {
        // All upkeep runs inside the black-screen callback rather than immediately.
        BlackScreenCtrl.Instance.ShowBlackScreen_NoText(true,0.5f,0.5f ,() =>
        {
            var data = GameData;
            
            // Daily hunger cost is reduced by the Filled stat; a cost of 10 with Filled 3 takes 7
            // hunger.
            var hungerCost = StaticData.hungerCostPerDay;
            if (data.Stats.stats.ContainsKey(StatType.Filled))
                hungerCost -= data.Stats.stats[StatType.Filled];

            data.ChangeTili(StaticData.tiliNeiliRecoverPerDay);
            data.ChangeNeili(StaticData.tiliNeiliRecoverPerDay);

            // Tested before today's hunger is deducted, so only hunger already at zero or below
            // costs 15 health.
            if (data.Hunger <= 0)
                data.ChangeHealth(-15);
            else
                data.ChangeHealth(StaticData.healthRecoverPerDay);

            data.ChangeHunger(-hungerCost);

            //NextDay
            //执行判定
            if (data.Health > 0)
                data.NextDay();
            tempDataBlock.IsMetEnemy = false;
            
            
            
            
            //解锁地图
            if (gameData.CurrentDay >= 3)
            {
                // Checked every day, so each unlock event is sent again on every day past its
                // threshold: 铁匠铺 from day 3, 后山 from day 5, 寒潭 from day 7.
                EventManager.Instance.OnSendEvent("UnLockButton", WindowType.铁匠铺);
            }

            if (gameData.CurrentDay >= 7)
            {
                EventManager.Instance.OnSendEvent("UnLockButton",WindowType.寒潭 );
            }

            if (gameData.CurrentDay >= 5)
            {
                EventManager.Instance.OnSendEvent("UnLockButton", WindowType.后山);
            }
            //存档
            
                if (gameMode == GameMode.Normal)
                SaveData();

            //界面更新
            EventManager.Instance.OnSendEvent("OnUpdateHunger");
            EventManager.Instance.OnSendEvent("OnUpdateNeili");
            EventManager.Instance.OnSendEvent("OnUpdateTili");
            EventManager.Instance.OnSendEvent("OnUpdateHealth");
            EventManager.Instance.OnSendEvent("OnUpdateActionValue");
            EventManager.Instance.OnSendEvent("OnGoingToNextDay");

            //剧情激活

            if (!StoryFlowSystem.Instance.TryActivatePlots())
            {
                //这天是无聊的一天
                gameData.spentBoringDay++;

                // A day with no activated plot counts as boring; after StaticData.boringDay of
                // them in a row, a random ready side plot starts and the count restarts.
                if (gameData.spentBoringDay >= StaticData.boringDay)
                {
                    gameData.spentBoringDay = 0;
                    PickSideProgressFromReadyFlow();
                }
            }
            else
            {
                gameData.spentBoringDay = 0;
            }

            // Days divisible by 5 or 6 (5, 6, 10, 12, 15, 18...) play the other track.
            if (gameData.CurrentDay % 5 == 0 || gameData.CurrentDay % 6 == 0)
                { 
                    Sound.Instance.PlayBgMusic("开场");
                }
            else
                {
                    Sound.Instance.PlayBgMusic("Eastern");
                }
        });

       
    }

    private void PickSideProgressFromReadyFlow()
    {
        // Nothing happens when no side plot is ready.
        if (gameData.ReadyFlow.Count <= 0)
        {
            return;
        }

        var pickedFlow = gameData.ReadyFlow.GetRandom();

        // Removed from ReadyFlow so the same flow can't be drawn again, then tracked from segment
        // 0 starting today.
        gameData.ReadyFlow.Remove(pickedFlow);
        Debug.Log("从准备剧情里拿出了"+pickedFlow);
            var flowToBeAdd = new FlowProgress(pickedFlow, 0, gameData.CurrentDay);

            gameData.SidePlotProgress.Add(flowToBeAdd);
            StoryFlowSystem.Instance.TryActivateSideFlow(flowToBeAdd);
    }

    [Button("打印所有准备触发支线剧情")]
    public void PrintReadyFlow()
    {
        if (gameData.ReadyFlow.Count == 0)
        {
            Debug.Log("当前没有准备触发的支线");
        }
        foreach (var flowName in gameData.ReadyFlow)
        {
            Debug.Log(flowName);
        }
    }

    public Sprite GetSpriteFromResource(ResourceType resourceType, string fileName)
    {
        // The type's folder prefix is joined to the file name; a type absent from resourcePath
        // throws KeyNotFoundException, and a missing asset gives null.
        string path = StaticData.resourcePath[resourceType];
        return Resources.Load<Sprite>(path + fileName);
    }

   
    #endregion

    public void ChangeGameMode(GameMode _gameMode)
    {
        Debug.Log($"<color=cyan>GameMode</color> Change To-------------{_gameMode}");

        gameMode = _gameMode;
    }

    public void StartBattle(int index,BattleFlow node=null)
    {
        enemyIndex = index;
        
        // Kept until the next map-scene load resolves it.
        upcomingFlowNode = node;
        
        LoadScene(SceneControl.SceneName.Battle);
    }

    public void GameWin()
    {
        ChangeGameMode(GameMode.Over);
        // Both endings return to the Start scene, which reaches the menu reset in
        // UponLoadInMenuScene.
        BlackScreenCtrl.Instance.ShowBlackScreen_WithText(StaticData.EndGameBlackSceneTime,0.5f,"未完待续",()=>
        {
            LoadScene(SceneControl.SceneName.Start);
        });
    }
    
    public void GameLose()
    {
        ChangeGameMode(GameMode.Over);
        BlackScreenCtrl.Instance.ShowBlackScreen_WithText(StaticData.EndGameBlackSceneTime,0.5f,"壮志未酬身先死\n长使英雄泪满襟",()=>
        {
            LoadScene(SceneControl.SceneName.Start);
        });
    }

    public void LoadScene(SceneControl.SceneName sceneName, int  loadingIndex=-5)
    {
        // Every call overwrites the pending slot, so the default -5 cancels any earlier load
        // request.
        this.loadingIndex = loadingIndex;

        // Only Main loads behind a black-screen fade; other scenes switch at once.
        if (sceneName == SceneControl.SceneName.Main)
        {
            BlackScreenCtrl.Instance.ShowBlackScreen_NoText(0.5f,() =>
            {
                sceneControl.LoadScene(sceneName);
            });  
        }
        else
        {
            sceneControl.LoadScene(sceneName);
        }

    }

    void DealWithBattleTesting()
    {
        if (!tesingDB.isTesting) //不处于测试模式
        {
            return;
        }

        //根据序号补全敌人
        if (enemyIndex < 0) //如果自行指定参数可能会小于0
        {
            // An enemy set by StartBattle is kept; only a negative index is replaced.
            enemyIndex = tesingDB.enemyIndex;
        }
        //添加伙伴
        foreach (var id in tesingDB.fellows)
        {
            // Test companions, cards and items are applied again on every battle load while
            // testing is on.
            this.gameData.EquipOrUnequipFellow(id);
        }
        
        //添加卡牌
        foreach (var id in tesingDB.takenCards)
        {
           this.gameData.EquipMiji(id);
        }
        
        //添加物品
        foreach (var item in tesingDB.takenItems)
        {
            gameData.GetItem(item.id,item.numbers);
        }
        

    }
    
}
