/*
 * Shows up to two equipped fellows as skill buttons in battle and tracks each skill's cooldown.
 * Init builds one FellowBtnStruct per child object, wires the click, hover and exit callbacks,
 * then fills slots from GameData.EquippedFellows and hides the unused ones. A click runs the skill
 * with the shared battle info, starts its cooldown and disables the button. TurnOver counts each
 * cooldown down with a fill animation and re-enables the button at zero, and ResetCD clears all
 * cooldowns at once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FellowSkills_Battle : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the normal frame and index 1 the hover frame.
    /// </summary>
    [SerializeField] private Sprite[] fellowFrams;

    private List<FellowBtnStruct> fellowBtns;

    private SharedInfoInBattle sharedInfoInBattle;

    public void Init(SharedInfoInBattle _shareinfo)
    {
        // The capacity only presizes; one entry is added per child, and the fill loop below
        // indexes slots 0 and 1, so at least two children are needed.
        fellowBtns = new List<FellowBtnStruct>(2);
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            // Each child needs EventTriggerScriptable, Image and ToolTipSetting components plus
            // Mask/Pic, CDMask and CDMask/CDText descendants.
            var fellowBtnStruct = new FellowBtnStruct(child.GetComponent<EventTriggerScriptable>(),
                child.GetComponent<Image>(),
                child.Find("Mask/Pic").GetComponent<Image>(),
                child.GetComponent<ToolTipSetting>(),
                child.Find("CDMask").GetComponent<Image>(),
                child.Find("CDMask/CDText").GetComponent<Text>()
            );
            fellowBtns.Add(fellowBtnStruct);

            // A per-iteration copy, so each lambda keeps its own slot index.
            var temindex = i;
            fellowBtnStruct.eventTriggerScriptable.SetClickAction(() => OnClickBtn(temindex));
            fellowBtnStruct.eventTriggerScriptable.SetEnterAction(() => OnHover(temindex));
            fellowBtnStruct.eventTriggerScriptable.SetExitAction(() => OnExit(temindex));
            sharedInfoInBattle = _shareinfo;
        }

        var fellows = Singleton<GameManager>.Instance.GameData.EquippedFellows;
        for (var i = 0; i < 2; i++)
        {
            // Slots past the fellow count are hidden: with one fellow equipped, slot 1 hides.
            if (i>=fellows.Count)
            {
                fellowBtns[i].Hide();
                continue;
            }
            // The fellow value is an index into the portrait, skill and fellow tables.
            fellowBtns[i].ShowChar(fellows[i]);
        }
    }

    public void SetInteractable(bool isTrue)
    {
        foreach (var fellowBtnStruct in fellowBtns)
        {
            fellowBtnStruct.SetInteractable(isTrue);
        }
    }

    public void TurnOver()
    {
        fellowBtns.ForEach(x=>x.TurnOver());
    }

    public void ResetCD()
    {
        fellowBtns.ForEach(x=>x.ResetCD());
    }

    private void OnClickBtn(int index)
    {
        fellowBtns[index].ExcuteSkill(sharedInfoInBattle);
        // Restores the normal frame after the click, since hover had switched it.
        fellowBtns[index].SetFrame(fellowFrams[0]);
    }

    private void OnHover(int index)
    {
        fellowBtns[index].SetFrame(fellowFrams[1]);
    }

    private void OnExit(int index)
    {
        fellowBtns[index].SetFrame(fellowFrams[0]);
        // Leaving also hides the tooltip.
        fellowBtns[index].toolTip.Hide();
    }

    /// <summary>
    /// View and cooldown state for one button; a remainingCD of 0 means ready.
    /// </summary>
    private class FellowBtnStruct
    {
        public EventTriggerScriptable eventTriggerScriptable;
        private Image frameImg;
        private Image hpImg;
        public ToolTipSetting toolTip;
        private FellowSkillBase theSkill;
        private Image cooldownMask;
        private Text coolDownText;
        private int remainingCD;

        /// <summary>
        /// Leaves cooldownMask and coolDownText unassigned.
        /// </summary>
        public FellowBtnStruct(EventTriggerScriptable eventTriggerScriptable, Image frameImg, Image hpImg,
            ToolTipSetting toolTip)
        {
            this.eventTriggerScriptable = eventTriggerScriptable;
            this.frameImg = frameImg;
            this.hpImg = hpImg;
            this.toolTip = toolTip;
        }

        public FellowBtnStruct(EventTriggerScriptable eventTriggerScriptable, Image frameImg, Image hpImg,
            ToolTipSetting toolTip, Image cooldownMask, Text coolDownText)
        {
            this.eventTriggerScriptable = eventTriggerScriptable;
            this.frameImg = frameImg;
            this.hpImg = hpImg;
            this.toolTip = toolTip;
            this.cooldownMask = cooldownMask;
            this.coolDownText = coolDownText;
        }

        public void SetFrame(Sprite frameSprite)
        {
            frameImg.sprite = frameSprite;
        }

        /// <summary>
        /// Loads the portrait, skill and tooltip for the fellow index and starts the slot ready,
        /// with its mask hidden.
        /// </summary>
        public void ShowChar(int index)
        {
            hpImg.sprite = SpriteManager.Instance.charHeadProtraits[index];
            theSkill = DataBaseAccess.fellowSkills[index];
            var fellowInfo = DataBaseAccess.AllFellows[index];
            toolTip.SetTip($"{fellowInfo.skillName}\n{fellowInfo.skillDes}");
            cooldownMask.gameObject.SetActive(false);
            remainingCD = 0;
        }

        /// <summary>
        /// Starts a full cooldown: with a SkillCD of 3 the text shows 3, the mask is full, and
        /// clicks stay off until TurnOver brings it to 0.
        /// </summary>
        public void ExcuteSkill(SharedInfoInBattle _sharedInfoInBattle)
        {
            theSkill.ExcuteSkill(_sharedInfoInBattle.enemy, _sharedInfoInBattle);
            remainingCD = theSkill.SkillCD;
            cooldownMask.gameObject.SetActive(true);
            coolDownText.text = theSkill.SkillCD.ToString();
            cooldownMask.fillAmount = 1;
            coolDownText.BuffHint();
            eventTriggerScriptable.enabled = false;
        }

        /// <summary>
        /// Each call lowers the count by one and tweens the mask to remaining / SkillCD over 0.6 s:
        /// with SkillCD 3 it goes 0.67, then 0.33, then 0.
        /// </summary>
        public void TurnOver()
        {
            // A ready skill is left untouched.
            if (remainingCD <= 0)
            {
                return;
            }

            remainingCD--;

            coolDownText.text = remainingCD.ToString();
            coolDownText.BuffHint();

            if (remainingCD <= 0)
            {
                // At zero the button comes back only after the fill tween completes, about 0.6 s
                // later.
                cooldownMask.DOFillAmount((float)remainingCD / theSkill.SkillCD, 0.6f)
                    .OnComplete(() =>
                    {
                        // Stops any tween on the text before the mask is hidden.
                        coolDownText.DOKill();
                        cooldownMask.gameObject.SetActive(false);
                        eventTriggerScriptable.enabled = true;
                        frameImg.BuffHint();
                    });
            }
            else
            {
                cooldownMask.DOFillAmount((float)remainingCD / theSkill.SkillCD, 0.6f);
            }
        }

        public void ResetCD()
        {
            // Hidden slots are skipped, so unused buttons are never re-enabled.
            if (!frameImg.gameObject.activeSelf)
            {
                return;
            }

            remainingCD = 0;
            cooldownMask.gameObject.SetActive(false);
            eventTriggerScriptable.enabled = true;
            frameImg.BuffHint();
        }

        public void Hide()
        {
            frameImg.gameObject.SetActive(false);
        }

        public void SetInteractable(bool isTrue)
        {
            eventTriggerScriptable.SetInteractable(isTrue);
            // Dims the portrait to half alpha when not interactable; only the alpha is passed to
            // WithCol.
            hpImg.color = hpImg.color.WithCol(a: isTrue ? 1 : 0.5f);
        }
    }
}
