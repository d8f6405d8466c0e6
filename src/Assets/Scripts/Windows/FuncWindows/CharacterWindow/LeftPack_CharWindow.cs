/*
 * Left pane of the character window: vitals text, equipped miji slots and tab buttons. Init wires
 * the buttons once and hides the pane; InitPanel shows and refreshes it, resets the tab sprites
 * and selects tab 0 silently. Choosing a tab passes its index to openPanel, and clicking a skill
 * slot unequips that slot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeftPack_CharWindow : MonoBehaviour
{
    private Button[] tagButtons;
    private Text[] skillSlots;
    private Text attrsText;

    /// <summary>
    /// -5 means no tab is selected; it never equals a real index and skips the deselect step.
    /// </summary>
    private int chosenTag = -5;

    private GameData gd;
    private Action<int> openPanel;

    public void Init(Action<int> _openPanel)
    {
        gameObject.SetActive(false);
        openPanel = _openPanel;
        gd = GameManager.Instance.GameData;
        attrsText = transform.Find("Attrs").GetComponent<Text>();

        tagButtons = transform.Find("Tags").GetComponentsInChildren<Button>(true);
        for (int i = 0; i < tagButtons.Length; i++)
        {
            // The index is copied so each closure keeps its own value rather than the final loop
            // value.
            int index = i;
            tagButtons[i].onClick.AddListener(() => { OnClickTag(index); });
        }

        Button[] slotButtons = transform.Find("SkillSlots").GetComponentsInChildren<Button>(true);
        skillSlots = new Text[slotButtons.Length];
        for (int i = 0; i < slotButtons.Length; i++)
        {
            int index = i;
            skillSlots[i] = slotButtons[i].GetComponentInChildren<Text>(true);
            slotButtons[i].onClick.AddListener(() => { UnequipSkill(index); });
        }
    }

    public void InitPanel()
    {
        gameObject.SetActive(true);
        UpdateAttrs();
        ShowSkillSlots();

        foreach (var button in tagButtons)
        {
            button.GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[0];
        }
        // Resetting stops the equality check from skipping OnClickTag(0) when tab 0 was last
        // selected.
        chosenTag = -5;
        OnClickTag(0, false);
    }

    public void EquipSkill(string id)
    {
        if (gd.EquippedMiji.Contains(id))
            return;

        // The limit is checked here so the player gets a warning; GameData.EquipMiji alone would
        // ignore the request silently.
        if (gd.EquippedMiji.Count >= StaticData.maxEquippedSkill)
        {
            WarningMsgManager.Instance.ShowMsg("秘籍栏已满", WarningColor.Red);
            return;
        }
        gd.EquipMiji(id);
        ShowSkillSlots();
    }

    public void UpdateAttrs()
    {
        attrsText.text = string.Format("生命 {0}/{1}\n饱食 {2}/{3}\n内力 {4}/{5}\n体力 {6}/{7}",
            gd.Health, gd.MaxHealth, gd.Hunger, gd.MaxHunger, gd.Neili, gd.MaxNeili, gd.Tili, gd.MaxTili);
    }

    private void ShowSkillSlots()
    {
        for (int i = 0; i < skillSlots.Length; i++)
        {
            // Slots past the equipped count are blanked.
            skillSlots[i].text = i < gd.EquippedMiji.Count ? DataBaseAccess.AllMiji[gd.EquippedMiji[i]].Name : string.Empty;
        }
    }

    private void UnequipSkill(int index)
    {
        // Clicking an empty slot does nothing.
        if (index >= gd.EquippedMiji.Count)
            return;
        // RemoveAt shifts later miji down, so removing slot 0 moves slot 1's miji into slot 0 on
        // redraw.
        gd.EquippedMiji.RemoveAt(index);
        ShowSkillSlots();
    }

    private void OnClickTag(int index, bool isNeedSound = true)
    {
        if (index == chosenTag)
            return;

        // The previous tab is reset only if one was selected.
        if (chosenTag >= 0)
            tagButtons[chosenTag].GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[0];
        tagButtons[index].GetComponent<Image>().sprite = SpriteManager.Instance.tagSprite[1];
        chosenTag = index;
        openPanel(index);

        if (isNeedSound)
            Sound.Instance.PlayEffect("点选标签");
    }
}
