/*
 * Displays a numbered base card on top of SingleCard: it keeps a current value and the value first
 * shown, tints the number on each change, tracks MijiEffect objects with icons pooled under
 * effectContainer, and toggles a material keyword for the both-attack-and-defense state. ShowValue
 * sets the starting state, ChangeValue and SetSlotEffect adjust it, and
 * UponeReturnCardToCardChoose restores it. Init must run first because it creates the material the
 * keyword calls use.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class SingleBaseCard : SingleCard
{
    [SerializeField] Text valueText;

    private int value;


    private int originValue;

    public int Value
    {
        get { return value; }
        set { this.value = value; }
    }

    [SerializeField] private GameObject effectOnCardPrefab;
    [SerializeField] private Transform effectContainer;

    private List<MijiEffect> mijiEffects = new List<MijiEffect>();

    public List<MijiEffect> MijiEffects { get { return mijiEffects; } }

    private List<Image> effectIcons = new List<Image>();

    public bool isBothAtkaandDed;


    public override void Init(CardType type, System.Action<SingleCard> BackToQueue)
    {
        base.Init(type, BackToQueue);
        // Added after base.Init, which replaces BackToQueue, so the subscription survives and the
        // keyword is cleared whenever the card returns to its queue.
        this.BackToQueue += DeActiveDefandAtkVisually;
    }

    public void ShowValue(int value)
    {
        this.value = value;
        originValue = value;
        valueText.text = value.ToString();
        // Lets SingleCard fade this text when the card closes and reset its color when it opens.
        thisText = valueText;
        isBothAtkaandDed = false;
        DeActiveDefandAtkVisually(this);
    }

    public void ChangeValue(int changedValue , int boostedValue = 0)
    {
        this.value += changedValue + boostedValue;
        if (this.value < 0)
            this.value =0;
        valueText.text = this.value.ToString();

        if (changedValue == 0 && boostedValue == 0)
            return;
      
        valueText.BuffHint();

        // The tint follows the sign of the sum: 3 and -3 pass the early return but sum to 0, so
        // the text turns red before fading to black over one second.
        valueText.color = changedValue + boostedValue > 0 ? Color.green : Color.red;
        valueText.DOColor(Color.black, 1).SetEase(Ease.InQuint);
      
    }

    public void AddMijiEffect(MijiEffect theEffect)
    {
        if(mijiEffects.Contains(theEffect))
        {
            Debug.LogWarning("Something wrong here");
            return;
        }
        mijiEffects.Add(theEffect);
    }

    public void AddEffectView(CardInfo info) 
    {
        effectContainer.gameObject.SetActive_Check(true);

        Image newImg = GetEffectIcon();
        newImg.BuffHint();
        newImg.sprite = SpriteManager.Instance.GetSkillIcon(info.ID);
    }

    public void ClearEffect()
    {
        mijiEffects.Clear();
        foreach (var item in effectIcons)
        {
            item.gameObject.SetActive(false);
        }
        effectContainer.gameObject.SetActive(false);
        isBothAtkaandDed = false;
    }

    [Button("lets test it")]
    public void ActivteAtkDefBoth()
    {
        isBothAtkaandDed = true;
        thisCardMat.EnableKeyword("BOTHAND_ON");
    }

    private void DeActiveDefandAtkVisually(SingleCard card)
    {
        thisCardMat.DisableKeyword("BOTHAND_ON");
    }

    /// <summary>
    /// Reuses the first icon that ClearEffect hid before instantiating another; icons are pooled
    /// and never destroyed in this class.
    /// </summary>
    private Image GetEffectIcon()
    {
        foreach (var item in effectIcons)
        {
            if (item.gameObject.activeSelf == false)
            {
                item.gameObject.SetActive(true);
                return item;
            }
        }

        
        Image newIcon = Instantiate(effectOnCardPrefab).GetComponent<Image>();
        
        newIcon.transform.SetParent(effectContainer);
        effectIcons.Add(newIcon);
        return newIcon;
    }

    public void SetSlotEffect(ExtraSlotEffect effect)
    {
        if (effect.tunedRatio == 0 && effect.tunedValue == 0)
            return;

        if (effect.tunedRatio != 0)
        {
            // A ratio wins over a flat value and scales originValue, not the current value: origin
            // 6 at 0.5 adds 3, and origin 5 at -0.5 adds -2 because the cast truncates.
            ChangeValue((int)(originValue * effect.tunedRatio), 0);
        }
        else
        {
            ChangeValue(effect.tunedValue, 0);
        }
    }

    public void UponeReturnCardToCardChoose()
    {
        ShowValue(originValue);
        valueText.BuffHint();
        ClearEffect();
        DeActiveDefandAtkVisually(this);
    }
}
