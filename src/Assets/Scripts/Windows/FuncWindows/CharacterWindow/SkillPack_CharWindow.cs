/*
 * Lists the entries of GameData.LearnedMiji as buttons labelled from DataBaseAccess.AllMiji and,
 * on a click, shows that entry's name and description and passes its ID to the callback given to
 * Init. Init must run before InitPanel, since it caches the game data, the SkillList parent and
 * both Texts. InitPanel reuses buttons by index through GetSkillBtn, creating one only when the
 * list is longer than any shown before, and hides the spare ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillPack_CharWindow : MonoBehaviour
{
    [SerializeField] private GameObject skillPrefab;

    private Transform skillList;
    private List<Button> skillButtons = new List<Button>();
    private Text skillNameText, skillDesText;

    private GameData gd;
    private Action<string> onEquipSkill;

    public void Init(Action<string> _onEquipSkill)
    {
        gameObject.SetActive(false);
        onEquipSkill = _onEquipSkill;
        gd = GameManager.Instance.GameData;
        skillList = transform.Find("SkillList");
        skillDesText = transform.Find("SkillDes").GetComponent<Text>();
        skillNameText = transform.Find("SkillName").GetComponentInChildren<Text>(true);
    }

    public void InitPanel()
    {
        gameObject.SetActive(true);
        skillNameText.text = skillDesText.text = string.Empty;

        for (int i = 0; i < gd.LearnedMiji.Count; i++)
        {
            Button btn = GetSkillBtn(i);
            btn.gameObject.SetActive(true);
            btn.GetComponentInChildren<Text>(true).text = DataBaseAccess.AllMiji[gd.LearnedMiji[i]].Name;
        }

        for (int i = gd.LearnedMiji.Count; i < skillButtons.Count; i++)
        {
            skillButtons[i].gameObject.SetActive(false);
        }
    }

    private Button GetSkillBtn(int index)
    {
        if (index < skillButtons.Count)
            return skillButtons[index];

        Button newBtn = Instantiate(skillPrefab, skillList).GetComponent<Button>();
        // The lambda captures index, so a button reads whatever LearnedMiji holds at its slot when
        // clicked, not the entry it was labelled with.
        newBtn.onClick.AddListener(() => { OnClickSkill(index); });
        skillButtons.Add(newBtn);
        return newBtn;
    }

    private void OnClickSkill(int index)
    {
        CardInfo info = DataBaseAccess.AllMiji[gd.LearnedMiji[index]];
        skillNameText.text = info.Name;
        skillDesText.text = info.description;
        skillDesText.Fade(0, 1, 0.5f);
        onEquipSkill(info.ID);
        Sound.Instance.PlayEffect("点击物品");
    }
}
