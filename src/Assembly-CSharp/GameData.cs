/*
 * Holds the whole state of one playthrough: vitals with their maxima, money, daily actions, day,
 * maps, unlocked buttons, miji, recipes, base cards, fellows and plot progress. Init resets it to
 * new-game values and hooks the poison and blood damage callbacks. The Change methods clamp every
 * value. JsonUtility serializes only the [SerializeField] and public fields, so SaveLoadManager
 * saves items and stats separately from their dictionaries. Stat changes notify StatUI, and stat
 * damage that empties health sends EndBattle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class GameData
{
    #region Field

    [SerializeField] private int health;
    [SerializeField] private int maxHealth;
    [SerializeField] private int hunger;
    [SerializeField] private int maxHunger;
    [SerializeField] private int neili;
    [SerializeField] private int maxNeili;
    [SerializeField] private int tili;
    [SerializeField] private int maxTili;
    [SerializeField] private int money;
    [SerializeField] private int currentAction;
    /// <summary>
    /// Init does not reset this; currentAction refills to it in Init and NextDay.
    /// </summary>
    [SerializeField] private int maxAction = 3;
    [SerializeField] private int currentDay;
    [SerializeField] private Map currentMap;
    [SerializeField] private List<Map> unlockedMap = new List<Map>();
    [SerializeField] private List<WindowType> unlockedButtons = new List<WindowType>();

    [SerializeField] private List<string> ownedMiji = new List<string>();
    [SerializeField] private List<string> learnedMiji = new List<string>();
    [SerializeField] private List<string> equippedMiji = new List<string>();
    [SerializeField] private List<string> acquiredRecipe = new List<string>();
    [SerializeField] private List<BaseCard> baseCards = new List<BaseCard>();

    [SerializeField] private List<int> inTeamFellows = new List<int>();
    [SerializeField] private List<int> equippedFellows = new List<int>();
    [SerializeField] private bool firstTimeGetFellow;
    [SerializeField] private bool firstTimeBattle;

    [SerializeField] private FlowProgress mainPlotProgress;
    [SerializeField] private List<FlowProgress> sidePlotProgress = new List<FlowProgress>();
    [SerializeField] private List<FlowName> readyFlow = new List<FlowName>();
    /// <summary>
    /// Public, so JsonUtility saves it; Init resets it to 0.
    /// </summary>
    public int spentBoringDay;

    /// <summary>
    /// Cap used by EquipOrUnequipFellow.
    /// </summary>
    private const int maxEquippedFellows = 2;
    /// <summary>
    /// Not serialized; SaveLoadManager stores its entries as id/number pairs.
    /// </summary>
    private EntityStat stats = new EntityStat();
    /// <summary>
    /// Dictionaries are not serialized by JsonUtility, so SaveLoadManager copies these pairs into
    /// SavedData.ownedItems.
    /// </summary>
    private Dictionary<string, int> ownedItems = new Dictionary<string, int>();
    private Dictionary<WindowType, List<int>> shownPlotNPCs = new Dictionary<WindowType, List<int>>();

    #endregion

    #region Property

    /// <summary>
    /// The setter clamps, so setting 150 with a max of 100 stores 100.
    /// </summary>
    public int Health { get => health; set => health = Mathf.Clamp(value, 0, maxHealth); }
    public int MaxHealth => maxHealth;
    public int Hunger => hunger;
    public int MaxHunger => maxHunger;
    public int Neili => neili;
    public int MaxNeili => maxNeili;
    public int Tili => tili;
    public int MaxTili => maxTili;
    public int Money => money;
    public int CurrentAction => currentAction;
    public int CurrentDay { get => currentDay; set => currentDay = value; }
    public Map CurrentMap => currentMap;
    public List<Map> UnlockedMap => unlockedMap;
    public List<WindowType> UnlockedButtons => unlockedButtons;
    public EntityStat Stats => stats;

    public Dictionary<string, int> OwnedItems => ownedItems;
    /// <summary>
    /// Filtered lazily on each enumeration, so the result reflects current items; every owned id
    /// must exist in DataBaseAccess.AllItems.
    /// </summary>
    public IEnumerable<KeyValuePair<string, int>> OwnedFood => ownedItems.Where(x => DataBaseAccess.AllItems[x.Key].type == ItemType.Food);
    public IEnumerable<KeyValuePair<string, int>> OwnedMedi => ownedItems.Where(x => DataBaseAccess.AllItems[x.Key].type == ItemType.Medicine);
    public List<string> OwnedMiji => ownedMiji;
    public List<string> LearnedMiji => learnedMiji;
    public List<string> EquippedMiji => equippedMiji;
    public List<string> AcquiredRecipe => acquiredRecipe;
    public List<BaseCard> BaseCards => baseCards;

    public List<int> InTeamFellows => inTeamFellows;
    public List<int> EquippedFellows => equippedFellows;
    public bool FirstTimeGetFellow { get => firstTimeGetFellow; set => firstTimeGetFellow = value; }
    public bool FirstTimeBattle { get => firstTimeBattle; set => firstTimeBattle = value; }

    public FlowProgress MainPlotProgress { get => mainPlotProgress; set => mainPlotProgress = value; }
    public List<FlowProgress> SidePlotProgress => sidePlotProgress;
    public List<FlowName> ReadyFlow => readyFlow;
    public Dictionary<WindowType, List<int>> ShownPlotNPCs => shownPlotNPCs;

    #endregion

    #region Init

    public void Init()
    {
        // LoadData also calls this before overwriting from JSON, so anything the save lacks starts
        // from these defaults.
        maxHealth = health = 100;
        maxHunger = hunger = 100;
        maxNeili = neili = 10;
        maxTili = tili = 10;
        money = 100;
        currentAction = maxAction;
        currentDay = 1;
        currentMap = Map.安永镇;
        unlockedMap.Clear();
        unlockedMap.Add(Map.安永镇);
        unlockedButtons.Clear();
        unlockedButtons.AddRange(new[] { WindowType.物品, WindowType.人物, WindowType.制作, WindowType.任务, WindowType.睡觉,
            WindowType.八方酒馆, WindowType.武馆, WindowType.药庐, WindowType.集市, WindowType.密林 });

        stats.stats.Clear();
        // Poison damage equals the stack. Blood damage is a percentage of maxHealth, so stack 5
        // with maxHealth 100 deals 5.
        stats.TakePoisonDmgAct = stack => TakeStatDmg(stack, StatType.Poisoned);
        stats.TakeBloodDmgAct = stack => TakeStatDmg((int)(maxHealth * stack / 100), StatType.Blood);

        ownedItems.Clear();
        ownedMiji.Clear();
        learnedMiji.Clear();
        equippedMiji.Clear();
        acquiredRecipe.Clear();
        baseCards.Clear();
        // The starting deck has two attack and two defense cards, each of value 5.
        baseCards.Add(new BaseCard { cardType = CardType.Attack, value = 5 });
        baseCards.Add(new BaseCard { cardType = CardType.Attack, value = 5 });
        baseCards.Add(new BaseCard { cardType = CardType.Defense, value = 5 });
        baseCards.Add(new BaseCard { cardType = CardType.Defense, value = 5 });

        inTeamFellows.Clear();
        equippedFellows.Clear();
        firstTimeGetFellow = firstTimeBattle = true;

        mainPlotProgress = new FlowProgress(FlowName.风起安永镇, 0, 0);
        sidePlotProgress.Clear();
        readyFlow.Clear();
        shownPlotNPCs.Clear();
        spentBoringDay = 0;
    }

    #endregion

    #region Attributes

    public void ChangeHealth(int delta)
    {
        // Health 95 + 10 with max 100 gives 100; health 3 - 10 gives 0.
        health = Mathf.Clamp(health + delta, 0, maxHealth);
    }

    public void ChangeHunger(int delta)
    {
        hunger = Mathf.Clamp(hunger + delta, 0, maxHunger);
    }

    public void ChangeNeili(int delta)
    {
        neili = Mathf.Clamp(neili + delta, 0, maxNeili);
    }

    public void ChangeTili(int delta)
    {
        tili = Mathf.Clamp(tili + delta, 0, maxTili);
    }

    public void ChangeMaxHealth(int delta)
    {
        // The max is floored at 0, then ChangeHealth(0) re-clamps the current value. Lowering max
        // from 100 to 80 with health 95 leaves health at 80.
        maxHealth = Mathf.Max(0, maxHealth + delta);
        ChangeHealth(0);
    }

    public void ChangeMaxHunger(int delta)
    {
        maxHunger = Mathf.Max(0, maxHunger + delta);
        ChangeHunger(0);
    }

    public void ChangeMaxNeili(int delta)
    {
        maxNeili = Mathf.Max(0, maxNeili + delta);
        ChangeNeili(0);
    }

    public void ChangeMaxTili(int delta)
    {
        maxTili = Mathf.Max(0, maxTili + delta);
        ChangeTili(0);
    }

    public void ChangeMoney(int delta)
    {
        // Money is floored at 0; a larger spend sets it to 0 and does not fail.
        money = Mathf.Max(0, money + delta);
    }

    public void UseActionPoint()
    {
        currentAction--;
        // Health is compared before and after the turn so OnUpdateHealth is sent only when a
        // turn-based stat changed health.
        int healthBefore = health;
        // The callback given to OnTurnOver refreshes the stat display.
        stats.OnTurnOver(delegate
        {
            StatUI.OnUpdateStat?.Invoke(stats, true);
        });
        if (health != healthBefore)
            EventManager.Instance.OnSendEvent("OnUpdateHealth");
    }

    public void NextDay()
    {
        currentDay++;
        // Only day and action points change; vitals are untouched.
        currentAction = maxAction;
    }

    #endregion

    #region Map

    public void ChangeCurrentMap(Map map)
    {
        currentMap = map;
    }

    public void UnlockMap(Map map)
    {
        if (!unlockedMap.Contains(map))
            unlockedMap.Add(map);
    }

    #endregion

    #region Stat

    public void GetStat(StatType type, int stack)
    {
        stats.AddStat(type, stack);
        // Each stat change pushes the whole stat set to StatUI.OnUpdateStat, if anything has
        // subscribed.
        StatUI.OnUpdateStat?.Invoke(stats, true);
    }

    public void RemoveStat(StatType type)
    {
        stats.RemoveStat(type);
        StatUI.OnUpdateStat?.Invoke(stats, true);
    }

    public void LostStat(StatType type, int stack = 1)
    {
        stats.LostStat(type, stack);
        StatUI.OnUpdateStat?.Invoke(stats, true);
    }

    private void TakeStatDmg(int dmg, StatType type)
    {
        // Skipped when health is already 0, so the hint and EndBattle are not repeated.
        if (health <= 0)
            return;
        ChangeHealth(-dmg);
        // statImages is indexed by (int)StatType, so the hint shows this stat's icon.
        EventManager.Instance.OnSendEvent("ShowOnScreenHintWithoutPos", new OnScreenBuffHintArgs(SpriteManager.Instance.statImages[(int)type], true));
        if (health <= 0)
            EventManager.Instance.OnSendEvent("EndBattle", false);
    }

    #endregion

    #region Item

    public bool GetItem(string id, int num = 1, bool isForced = false)
    {
        // Miji are unique: the call returns false if the miji is already owned or learned, and
        // otherwise num is forced to 1.
        if (DataBaseAccess.AllItems[id].type == ItemType.MiJi)
        {
            if (ownedMiji.Contains(id) || learnedMiji.Contains(id))
                return false;
            ownedMiji.Add(id);
            num = 1;
        }

        // A new id leaves owned at 0, so the first add stores num.
        ownedItems.TryGetValue(id, out int owned);
        ownedItems[id] = owned + num;
        return true;
    }

    public void RemoveItem(string id, int num)
    {
        if (!ownedItems.ContainsKey(id))
            return;
        ownedItems[id] -= num;
        // The entry is removed at or below zero, along with its miji ownership. For example,
        // owning 3 and removing 5 gives -2, so the entry is removed.
        if (ownedItems[id] > 0)
            return;
        ownedItems.Remove(id);
        ownedMiji.Remove(id);
    }

    public void AddRecipe(string id)
    {
        if (acquiredRecipe.Contains(id))
            return;
        acquiredRecipe.Add(id);
        WarningMsgManager.Instance.ShowMsg("获得配方：" + DataBaseAccess.AllItems[id].Name, WarningColor.Recipe);
    }

    #endregion

    #region Miji

    public void LearnMiji(string id)
    {
        // Learning moves the id from owned to learned and then equips it if a slot is free.
        ownedMiji.Remove(id);
        if (!learnedMiji.Contains(id))
            learnedMiji.Add(id);
        EquipMiji(id);
    }

    public void EquipMiji(string id)
    {
        // Silently ignored when the StaticData.maxEquippedSkill slots are full;
        // LeftPack_CharWindow checks first so it can warn.
        if (!equippedMiji.Contains(id) && equippedMiji.Count < StaticData.maxEquippedSkill)
            equippedMiji.Add(id);
    }

    #endregion

    #region Fellow

    public void FellowJoinOrQuitTeam(int id, bool join)
    {
        // Leaving removes the id; joining adds it once.
        if (!join)
            inTeamFellows.Remove(id);
        else if (!inTeamFellows.Contains(id))
            inTeamFellows.Add(id);
    }

    public void EquipOrUnequipFellow(int id, bool equip = true)
    {
        // At most two fellows are equipped; further equips are ignored.
        if (!equip)
            equippedFellows.Remove(id);
        else if (!equippedFellows.Contains(id) && equippedFellows.Count < maxEquippedFellows)
            equippedFellows.Add(id);
    }

    #endregion

    #region Plot

    public void FinishPlot(FlowName flowName)
    {
        // Removes every progress entry with this name.
        sidePlotProgress.RemoveAll(x => x.flowName == flowName);
    }

    public void PartFinished_SeriesPlot(FlowProgress progress)
    {
        Debug.Log($"<color=blue>支线进行中</color>{progress.flowName} ---- 节点{progress.currentSeg}");
    }

    public FlowProgress PickProgressFromSide(FlowName flowName)
    {
        // List.Find returns default(FlowProgress) when nothing matches.
        return sidePlotProgress.Find(x => x.flowName == flowName);
    }

    #endregion
}
