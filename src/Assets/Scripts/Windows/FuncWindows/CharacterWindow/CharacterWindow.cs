/*
 * The character screen. Init finds a left pack and three right-side panels, passes OpenPanel to
 * the left pack and EquipSkill to the skill panel, and initialises all four. OpenPanel hides all
 * three panels, then calls InitPanel on the one picked by index 0, 1 or 2; any other index leaves
 * them all hidden. Opening the window only re-initialises the left pack.
 */
using UnityEngine;

public class CharacterWindow : WindowBase {
    BasePack_CharWindow baseInfo;
    SkillPack_CharWindow skillPack;
    FellowPack_CharWindow fellowPack;
    LeftPack_CharWindow leftPack;

    public override void Init() {
        base.Init();
        var rightPack = transform.Find("RightPack");
        // The true flag lets GetComponentInChildren also find panels that are currently inactive.
        baseInfo = rightPack.GetComponentInChildren<BasePack_CharWindow>(true);
        skillPack = rightPack.GetComponentInChildren<SkillPack_CharWindow>(true);
        fellowPack = rightPack.GetComponentInChildren<FellowPack_CharWindow>(true);
        leftPack = transform.Find("LeftPack").GetComponent<LeftPack_CharWindow>();
        leftPack.Init(OpenPanel);
        skillPack.Init(EquipSkill);
        fellowPack.Init();
        baseInfo.Init();
    }

    protected override void OpenWindow() {
        base.OpenWindow();
        leftPack.InitPanel();
    }

    public void OpenPanel(int index) {
        baseInfo.gameObject.SetActive(false);
        skillPack.gameObject.SetActive(false);
        fellowPack.gameObject.SetActive(false);
        switch (index) {
            case 0:
                baseInfo.InitPanel();
                break;
            case 1:
                skillPack.InitPanel();
                break;
            case 2:
                fellowPack.InitPanel();
                break;
            default:
                break;
        }
    }

    void EquipSkill(string id) {
        leftPack.EquipSkill(id);
    }

    void UpdateLeftPackStat() {
        leftPack.UpdateAttrs();
    }
}
