/*
 * Shows one side's status effects as a row of pooled icons with tooltips. Any code can invoke the
 * static OnUpdateStat or OnUpdateSingleStat; every initialized StatUI receives the call and
 * ignores calls for the other side. Init fills the pool with three hidden icons and subscribes,
 * and OnDestroy unsubscribes. UpdateStat maps stats to icons by their position in the dictionary's
 * enumeration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rect = UnityEngine.Rect;
using System.Linq;
public class StatUI : MonoBehaviour
{
    public static Action<EntityStat, bool> OnUpdateStat;
    public static Action<EntityStat, bool, StatType> OnUpdateSingleStat;

    /// <summary>
    /// Selects which side's broadcasts this instance accepts.
    /// </summary>
    [SerializeField] bool isPlayer;

    [SerializeField] GameObject statIconPrefab;

    class StatIconStruct
    {
        public Image statImages;
        public ToolTipSetting toolTips;
        public Text stackValues;

        public StatIconStruct(Image statImages, ToolTipSetting toolTips, Text stackValues)
        {
            this.statImages = statImages;
            this.toolTips = toolTips;
            this.stackValues = stackValues;
            statImages.GetComponent<EventTriggerScriptable>().SetClickAction(()=> 
            {
                this.toolTips.UpdateTip();
            });
        }

        public void Close()
        {
            statImages.gameObject.SetActive(false);
        }
        public void Open()
        {
            statImages.gameObject.SetActive(true);
        }

        public void BuffHint()
        {
            statImages.BuffHint();
        }

        public void ShowStat(int index, int statStack)
        {
            statImages.sprite = SpriteManager.Instance.statImages[index];
            stackValues.text = statStack.ToString();
            // Shield omits the number after its description, and Crit, Dodge and Blood get a
            // percent sign. The </size> closes the tag opened in Const.allStatsName, and the
            // second line repeats the stack.
            string statValueDes = index == (int)StatType.Shield ? string.Empty : $"{StaticData.ColorBlue_RichText}{statStack}{StaticData.EndColor_RichText}";
            toolTips.SetTip($"{Const.allStatsName[index]}{statValueDes}{(index == (int)StatType.Crit || index == (int)StatType.Dodge || index == (int)StatType.Blood ? "%" : string.Empty)}</size>\n<size=18>剩余{StaticData.ColorBlue_RichText}{statStack}{StaticData.EndColor_RichText}回合</size>");
        }
    }

    /// <summary>
    /// Icons created up front by Init; more are added when a side has more stats.
    /// </summary>
    private int maxImageNumbers = 3;


    List<StatIconStruct> statIcons = new List<StatIconStruct>();

    public void Init()
    {
        for (int i = 0; i < maxImageNumbers; i++)
        {
            var newIcon = CreatStatIcon();
            newIcon.Close();
        }
        OnUpdateStat += UpdateStat;
        OnUpdateSingleStat += UpdateSingleStat;
    }

    public void UpdateSingleStat(EntityStat stat, bool isPlayer, StatType type)
    {
        UpdateStat(stat, isPlayer);
        var statTypes = stat.stats.Keys.ToList();
        if (isPlayer == this.isPlayer && statTypes.Contains(type))
        {
            // UpdateStat has just run over the same dictionary, so a key's position in Keys is
            // also its icon's index.
            int index = statTypes.IndexOf(type);
            statIcons[index].BuffHint();
        }
    }


    private StatIconStruct GetAvailableIcon()
    {
        for (int i = 0; i < statIcons.Count; i++)
        {
            if (statIcons[i].statImages.gameObject.activeSelf == false)
            {
                statIcons[i].Open();
                return statIcons[i];
            }
        }

        return CreatStatIcon();
    }

    private StatIconStruct CreatStatIcon()
    {
        var getIcon = Instantiate(statIconPrefab, transform);
        StatIconStruct statIconStruct = new StatIconStruct(getIcon.GetComponent<Image>(), getIcon.GetComponent<ToolTipSetting>(), getIcon.GetComponentInChildren<Text>(true));
        statIcons.Add(statIconStruct);
        return statIconStruct;
    }
    /// <summary>
    /// set active to receive status
    /// </summary>
    public void UpdateStat(EntityStat stat, bool _isPlayer)
    {
        if (_isPlayer != isPlayer)
            return;

        int count = 0;
        foreach (var item in stat.stats)
        {
            // Every icon below count was opened in this pass, so GetAvailableIcon finds none
            // inactive and creates one at index count, keeping positions aligned: four stats with
            // three icons add a fourth icon.
            if (count >= statIcons.Count)
            {
                GetAvailableIcon().ShowStat((int)item.Key, item.Value);
                count++;
                continue;
            }
            statIcons[count].Open();
            statIcons[count].ShowStat((int)item.Key, item.Value);
            count++;
        }

        // Hides icons left over from a longer earlier list; a side with no stats hides them all.
        for (int i = count; i < statIcons.Count; i++)
        {
            statIcons[i].Close();
        }  
    }

    private void OnDestroy()
    {
        OnUpdateStat -= UpdateStat;
        OnUpdateSingleStat -= UpdateSingleStat;
    }
}
