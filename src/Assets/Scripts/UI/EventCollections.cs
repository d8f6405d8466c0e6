/*
 * Gathers shared battle data types: payload classes sent with EventManager events, serializable
 * card data, the stat descriptions, event-name constants, and StaticData's timings, colors, paths
 * and weighted random pickers. The stat-description table is keyed by StatType's integer value,
 * which StatUI uses to build tooltips. The pickers read Unity's random generator, and one also
 * reads GameData's current day.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

#region Collections Base

public class AllArgs { }

public class HealthBarChangeArgs
{
    public bool isPlayer;
    public int currentHealth;
    public int maxHealth;
    /// <summary>
    /// Optional callback in the payload; HuaXiangWanSkill leaves it null.
    /// </summary>
    public Action finishAnimAct;
}


public class StartTalkArgs
{
    public Action finishAct;
    /// <summary>
    /// Starts empty so callers can add choice callbacks without a null check.
    /// </summary>
    public List<Action> ChosableFinishAction= new List<Action>();
    public TalkID talkID;
}

public class StatArgs
{
    public StatType type;
    /// <summary>
    /// Number of stacks to add, as when GuSkill sends 4 Blood and 4 Weak.
    /// </summary>
    public int stack;

    public StatArgs(StatType type, int stack)
    {
        this.type = type;
        this.stack = stack;
    }
}
public class vfxArgs
{
    public Transform transform;
    public Vector2 pos;
    public VFXName vfxName;

    /// <summary>
    /// Each constructor sets only one of pos or transform; the other keeps its default, zero or
    /// null.
    /// </summary>
    public vfxArgs(Vector2 pos, VFXName vfxName)
    {
        this.pos = pos;
        this.vfxName= vfxName;
    }
    public vfxArgs(Transform transform, VFXName vfxName)
    {
        this.transform = transform;
        this.vfxName = vfxName;
    }
}

public class DmgTextArgs
{
    public Color color;
    public string content;
    public Vector2 worldPos; //Actauly screen position
    public FacingDir facingDir;

    public DmgTextArgs(Color color, string content, Vector2 worldPos, FacingDir facingDir)
    {
        this.color = color;
        this.content = content;
        this.worldPos = worldPos;
        this.facingDir = facingDir;
    }
}

public class OnScreenBuffHintArgs
{
    public Sprite sprite;
    public Vector2 pos;
    public bool isPlayer;
    /// <summary>
    /// The two constructors fill either pos or isPlayer, leaving the other at its default.
    /// </summary>
    public OnScreenBuffHintArgs(Sprite sprite, Vector2 pos)
    {
        this.sprite = sprite;
        this.pos = pos;
    }

    public OnScreenBuffHintArgs(Sprite sprite, bool isPlayer)
    {
        this.sprite = sprite;
        this.isPlayer = isPlayer;
    }
}
#endregion

#region InBattle Collections
#region For BattleCard info
[Serializable]
public class CardInfo : ItemBase
{
    public string cardAtrDes;
    //card Value
    public int BoostSelfAtk;
    public int BoostSelfDef;
    public int ReduceEnemyDef;
    public int ReduceEnemyAtk;

    //card cost values
    public int costTili;
    public int costNeiLi;
    /// <summary>
    /// SingleMijiCard lights this many of three strength pips, and it shows costNeiLi instead of
    /// costTili whenever costNeiLi is positive.
    /// </summary>
    public int costStr;

    public List<MijiCardTarget> mijiCardTypes;
    public string uponPutCardEffect;
    public string uponActCardEffect;
}

[Serializable]
public class CardFormat
{
    /// <summary>
    /// Wraps the card list in an object that holds a single array field.
    /// </summary>
    public CardInfo[] cards;
}


#endregion
#region For Initialize cards via Queue
[Serializable]
public class BaseCard
{
    /// <summary>
    /// Pairs a card type with the number a base card starts with.
    /// </summary>
    public CardType cardType;
    public int value;
}
#endregion
#endregion

#region Const And Static Data
public static class Const
{
    /// <summary>
    /// Keys match (int)StatType, and StatUI.ShowStat looks them up directly, so a stat without an
    /// entry here would throw KeyNotFoundException. Each text leaves a size tag open, which
    /// ShowStat closes after appending the stack value.
    /// </summary>
    public static Dictionary<int, string> allStatsName = new Dictionary<int, string>
    {
        {0, $"{StaticData.ColorGreen_RichText}虚弱</color>\n<size=20>造成的攻击力减少 "},
        {1, $"{StaticData.ColorRed_RichText}强壮</color>\n<size=20>造成的攻击力增加 "},
        {2, $"{StaticData.ColorRed_RichText}饱腹</color>\n<size=20>每天饥饿消耗减少 "},
        {3, $"{StaticData.ColorRed_RichText}振奋</color>\n<size=20>使用秘籍消耗的体力减少 "},
        {4, $"{StaticData.ColorRed_RichText}充盈</color>\n<size=20>使用秘籍消耗的内力减少 "},
        {5, $"{StaticData.ColorGreen_RichText}中毒</color>\n<size=20>每回合/每消耗一个行动点损失生命值 "},
        {6, $"{StaticData.ColorRed_RichText}气盾</color>\n<size=20>完全抵挡一次伤害,抵挡后会减一层层数"},
        {7, "<color=yellow>破势</color>\n<size=20>会心几率提高"},
        {8, "<color=#A3C3DEff>云体</color>\n<size=20>闪避几率提高"},
        {9, "<color=yellow>护体</color>\n<size=20>护体状态下,伤害减少30%"},
        {10, "<color=red>流血</color>\n<size=20>每回合/每消耗一个行动点损失生命值"},
    };

    public const string FlyingLeft_DmgText = "FlyingLeft";
    public const string FlyingRight_DmgText = "FlyingRight";
    public const string FlyingUp_DmgText = "FlyingUp";

}
/// <summary>
/// Only the string values reach EventManager, so each must stay unique. A few values differ from
/// their constant names, such as StartPlotTalk and ResetFellowSkill.
/// </summary>
public class EventCode
{
    public const string GameStart = "OnGameStart";
    public const string EnterGameScene = "EnterGameScene";
    public const string OnClickCloseWindow = "OnCloseWindow";
    public const string OnClickOpenWindow = "OnClickOpenWindow";
    public const string OpenLocationWindow = "OpenLocationWindow";
    public const string OpenSubLocationWindow = "OpenSubLocationWindow";

    public const string OpenWindow = "OpenWindow";

    public const string ShowDmgText = "ShowDmgText";

    public const string OnUpdateHunger = "OnUpdateHunger";
    public const string OnUpdateHealth = "OnUpdateHealth";
    public const string OnUpdateMoney = "OnUpdateMoney";
    public const string OnUpdateTili = "OnUpdateTili";
    public const string OnUpdateNeili = "OnUpdateNeili";

    public const string OnUpdateActionValue = "OnUpdateActionValue";
    public const string ShowVfx = "ShowVfx";

    public const string OnOpenSystemWindow = "OnOpenSystemWindow";

    public const string OnGoingToNextDay = "OnGoingToNextDay";

    //Battle events
    public const string StartBattle = "StartBattle";
    public const string EndBattle = "EndBattle";
    public const string NextBattlePace = "NextBattlePace";
    public const string ReturnBaseCardToChooseCard = "ReturnBaseCardToChooseCard";


    public const string DragCard = "DragCard";
    public const string DragCardCancel= "DragCardCancel";
    public const string DragCardToClosestSlot= "DragCardToClosestSlot";
    public const string DragCardCompleted = "DragCardCompleted";
    public const string ChangeHealthBar = "ChangeHealthBar";

    public const string StartPlotTalk = "StatPlotTalk";

    public const string UseTiliInBattle = "UseTiliInBattle";
    public const string UseNeliInBattle = "UseNeliInBattle";
    public const string ChangeStrPointInBattle = "ChangeStrPointInBattle";

    public const string UnLockButton = "UnLockButton";
    public const string LockButton = "LockButton";

    public const string PlayerDealCardDmg = "PlayerDealCardDmgAct";

    public const string PlayerGettingStat = "PlayerGettingStat";
    public const string EnemyGettingStat = "EnemyGettingStat";
    public const string EnemyRemoveStat = "EnemyRemoveStat";

    public const string ShowOnScreenHint = "ShowOnScreenHint";
    public const string ShowOnScreenHintWithoutPos = "ShowOnScreenHintWithoutPos";

    public const string ResetFellowSkill = "ResetFollowSkill";
}
public static class StaticData
{
    public const float TrainDuration = 1.5f;
    public const float UpdatePanelProgressBarTime = 1.5f;
    public const float AttributesChaginTime = 1f;

    public static Color Alpha0Color = new Color(1, 1, 1, 0);
    public static Color Alpha0Color_Red = new Color(1, 0, 0, 0);
    public static string ColorRed_RichText = "<color=#ff0000ff>";
    public const string ColorGold_RichText = "<color=#E7C127ff>";
    public const string ColorGreen_RichText = "<color=#1A9830ff>";
    public const string ColorBlue_RichText = "<color=#00BCBCff>";
    public const string EndColor_RichText = "</color>";
    public static Color defaultFontColor = new Color(0.2f, 0.2f, 0.2f, 1);

    public const int TrainHungerCost = 15;
    public const int blackSmithCostMoney = 30;

    public const int boringDay = 3;

    /// <summary>
    /// 调整特效和场景时间
    /// </summary>
    public const float blackScreenFadingTime = 0.5f;
    /// <summary>
    /// 一天的时间
    /// </summary>
    public const float blackScreenNextDayDuration = 0.5f;
    /// <summary>
    /// 游戏结束黑屏时间
    /// </summary>
    public const float EndGameBlackSceneTime = 4f;
    /// <summary>
    /// 最大携带秘籍个数
    /// </summary>
    public const int maxEquippedSkill = 9;
    public const int mijiMax = 6;

    //color
    public static Color neiliColor = AllExtension.HexToColor("#7fa7fdff");
    public static Color tiliColor = AllExtension.HexToColor("#fde17fff");
    public static Color strColor = AllExtension.HexToColor("#F88512ff");

    //attrubutes
    public const int hungerCostPerDay = 30;
    public const int tiliNeiliRecoverPerDay = 3;
    public const int healthRecoverPerDay = 15;
    /// <summary>
    /// how many actions player can do if the full str
    /// </summary>
    public const int maxStrPoint = 4;

    /// <summary>
    /// Str point recover after one pace
    /// </summary>
    public const int StrRecover = 2;

    /// <summary>
    /// Pace off center, use maxWeight item
    /// </summary>
    public const float monsterDropRate = .5f;

    public const float warningMsgDuration = 4.5f;

    public static Color weakCol = AllExtension.HexToColor("#1A9830ff");
    public static Color strongCol = AllExtension.HexToColor("#94392Cff");
    public static Color filledCol = Color.green;
    public static Color courageCol = AllExtension.HexToColor("#CB5446ff");
    public static Color energeticCol = AllExtension.HexToColor("#FAF4A1ff");
    public static Color poisonCol = AllExtension.HexToColor("#7A51A2ff");
    public static Color shieldCol = AllExtension.HexToColor("#A3C3DEff");
    #region About file load
    public static readonly string streamAssetFolder_PC = Application.streamingAssetsPath + "/";
    /// <summary>
    /// StreamingAssets location inside an Android APK, built from dataPath in jar:file form.
    /// </summary>
    public static readonly string streamAssetFolder_Android = "jar:file://" + Application.dataPath + "!/assets/";
    #endregion

    public static Dictionary<SceneControl.SceneName, Map> MapOfScene = new Dictionary<SceneControl.SceneName, Map>
    {
        {SceneControl.SceneName.Main,  Map.安永镇},
        {SceneControl.SceneName.Main2, Map.汉水 }
    };


    /// <summary>
    /// Folder prefixes end in a slash so a file name can be appended directly.
    /// </summary>
    public static Dictionary<ResourceType, string> resourcePath = new Dictionary<ResourceType, string>
    {
        {ResourceType.Illustration, "Illustration/" },
        {ResourceType.EnemyInfo, "Enemy/" },
        {ResourceType.BattleBG, "BattleBG/" },
    };

    /// <summary>
    /// Blue weighs 10, green 40 and purple 2; any other level weighs 100.
    /// </summary>
    public static int Weight(ItemLevel itemLevel)
    {
        switch (itemLevel)
        {
            case ItemLevel.blue:
                return 10;
            case ItemLevel.green:
                return 40;
            case ItemLevel.purple:
                return 2;
            default:
                return 100;
        }
    }

    public static string PickItemByWeight(Dictionary<string, int> possibleItems)
    {
 
        if (possibleItems == null || possibleItems.Count == 0)
        {
            return null;
        }

        int totalWeight = 0;
        foreach (var Pair in possibleItems)
        {
            totalWeight += Pair.Value;
        }
        // rValue lies between 1 and totalWeight and is matched against cumulative weights in
        // dictionary order. For a at 10 and b at 40 the total is 50: 1 to 10 picks a and 11 to 50
        // picks b. Zero-weight items are never picked.
        int rValue = UnityEngine.Random.Range(1, totalWeight + 1);

        int weightIndex = 0;
        foreach (var pair in possibleItems)
        {
            if (weightIndex + pair.Value >= rValue)
                return pair.Key;
            else
                weightIndex += pair.Value;
        }


        // Reached only when no item was picked, as when all weights are zero: Range(1, 1) gives 1
        // and no cumulative sum reaches it.
        Debug.LogError($"Something Wrong happens");
        Debug.Log($"{possibleItems.Count} 总物品\n{totalWeight} 总权重\n{weightIndex}当前搜索到");

        return null;
    }

    public static int PickEnemyIndexByDay()
    {
        int currentDay = GameManager.Instance.GameData.CurrentDay;
        // Day 12 gives 2 and a pick from 1 to 3; day 40 gives 8, clamped to 7, and a pick from 6
        // to 8. Range's integer maximum is exclusive, so each pick runs from rough - 1 to rough +
        // 1, and the result always lies within 1 to 8.
        int rough = currentDay / 5; //通常会有一个boss战，暂未确定boss战的频率，取平均值
        rough = Mathf.Clamp(rough, 2, 7);
        int finalValue = UnityEngine.Random.Range(rough - 1, rough + 2);
        finalValue = Mathf.Clamp(finalValue, 1, 8);

        return finalValue;
    }
}
#endregion
