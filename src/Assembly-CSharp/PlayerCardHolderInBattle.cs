/*
 * Runs the player's three battle card slots and the attack button beside them. In BaseCard pace,
 * base cards are dropped into slots, snapped to the first empty one, swapped, or sent back by a
 * click or a drag-out, and the attack button becomes interactable once all three slots hold a
 * card. In Miji pace, a miji card dragged onto a slot of a matching type boosts that card, pays
 * its costs, runs its put effect and attaches its act effect. Hover state is shared with
 * OnMouseUI_Battle through sharedInfoInBattle.isMouseHovered, and Init must run first because it
 * creates the slot arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Random per-slot modifier, rolled again at the start of each BaseCard pace and handed to the card
/// placed in that slot.
/// </summary>
[Serializable]
public class ExtraSlotEffect 
{
    public int tunedValue;
    public float tunedRatio;

    /// <summary>
    /// Rolls at most one modifier: a 30% chance of a flat value, otherwise a 60% chance of a ratio,
    /// so about 42% ratio and 28% none overall.
    /// </summary>
    public void Reset()
    {
        // Both are cleared first, so a slot that rolls nothing keeps no leftover modifier.
        tunedRatio = tunedValue = 0;

        // Integer Range excludes its upper bound, so the flat value lies in -10..9 and can itself
        // be 0.
        if (UnityEngine.Random.Range(0f, 1f) < 0.3f)
            tunedValue = UnityEngine.Random.Range(-10, 10);

        else
        {
            if (UnityEngine.Random.Range(0f, 1f) < 0.6f)
            {
                int x = UnityEngine.Random.Range(-30, 30);
                // Both bounds are equal, so the ratio is exactly x / 100, in -0.30..0.29 by steps
                // of 0.01; x = -15 gives -0.15.
                tunedRatio = UnityEngine.Random.Range(x / 100f, x / 100f);
            }
           
        }
    }
}

public class PlayerCardHolderInBattle : MonoBase
{
    /// <summary>
    /// Slot triggers, indexed 0 to 2 in Init, so at least three must be assigned.
    /// </summary>
    [SerializeField]
    EventTriggerScriptable[] cardsButton;
    /// <summary>
    /// Highlight shown on each slot while a dragged card hovers over it.
    /// </summary>
    Outline[] cardOutlines;
    /// <summary>
    /// Card in each slot; null marks an empty slot.
    /// </summary>
    SingleBaseCard[] filledCards;
    Button attackButton;

    /// <summary>
    /// Index 0 is the attack button sprite for BaseCard pace and index 1 the sprite for Miji pace.
    /// </summary>
    [SerializeField]
    Sprite[] buttonImage;

    [SerializeField]
    Text[] slotEffectText;

    SharedInfoInBattle sharedInfoInBattle;
    /// <summary>
    /// The value -5 means no slot is hovered; Update acts only on indexes of 0 or more.
    /// </summary>
    int hoveredIndex = -5;

    ExtraSlotEffect[] extraSlotEffect = new ExtraSlotEffect[3];

    /// <summary>
    /// Exposes the slot array itself; a replacement must still have three entries, since the loops
    /// here index 0 to 2.
    /// </summary>
    public SingleBaseCard[] FilledCards
    {
        get
        {
            //base card 
            return filledCards;
        }

        set
        {
            filledCards = value;
        }
    }

    public void Init(SharedInfoInBattle shareinfo)
    {
        base.Init();

        filledCards = new SingleBaseCard[3];
        cardOutlines = new Outline[3];

        //基础牌槽
        for (int i = 0; i < 3; i++)
        {
            /* 牌槽初始化  */ 
            int index = i;

            // index is a per-iteration copy of i, so each lambda gets its own slot number;
            // capturing i would give every slot the value 3.
            cardsButton[i].SetEnterAction(() => OnHoverButton(index));
            cardsButton[i].SetExitAction(() => OnMouseExit(index));
            cardsButton[i].SetClickAction(() => OnReturnCard(index));
            cardOutlines[i] = cardsButton[i].GetComponent<Outline>();
            cardOutlines[i].enabled = false;

            // Modifiers exist from here on but stay zero until InitPanel_BasePace rolls them.
            extraSlotEffect[i] = new ExtraSlotEffect();
        }
        /* =================================================================== */

        /* 攻击按钮 */ 
        attackButton = this.transform.parent.Find("Attack").GetComponent<Button>();
        // In Miji pace the button is made non-interactable before NextBattlePace is sent, so it
        // cannot be clicked again in that pace; in BaseCard pace its state is left as it is.
        attackButton.onClick.AddListener(
            () =>
            {
                if (sharedInfoInBattle.currentPace == BattlePace.Miji)
                    attackButton.interactable = false;

                SendEvent("NextBattlePace", null);
            });
        /* =================================================================== */


        /* 注册事件 */ 
        RegisterEvent("DragCard");
        RegisterEvent("DragCardCancel");
        RegisterEvent("DragCardCompleted");
        RegisterEvent("DragCardToClosestSlot");
        
        // The lambdas above read sharedInfoInBattle only when they are triggered, so assigning it
        // after registering them is enough.
        sharedInfoInBattle = shareinfo;
        sharedInfoInBattle.isMouseHovered = false;
    }

    void Update()
    {
        // A release over a hovered slot is resolved here; a release elsewhere is resolved by
        // OnMouseUI_Battle, which checks the same isMouseHovered flag.
        if (Input.GetMouseButtonUp(0) && hoveredIndex >= 0 && sharedInfoInBattle.isMouseHovered)
        {
            OnRelease(hoveredIndex);
            hoveredIndex = -5;
        }
    }

    #region 外部回调方法

    /// <summary>
    /// Starts a BaseCard pace: slot references are dropped without closing the cards, modifiers are
    /// rolled again and shown, the attack button is disabled with sprite 0, and the slot triggers
    /// are enabled again.
    /// </summary>
    public void InitPanel_BasePace()
    {
        for (int i = 0; i < 3; i++)
        {
            filledCards[i] = null;

            extraSlotEffect[i].Reset();
            SetSlotEffectText(i);
        }

        attackButton.interactable = false;
        attackButton.GetComponent<Image>().sprite = buttonImage[0];

        for (int i = 0; i < cardsButton.Length; i++)
            cardsButton[i].enabled = true;

        hoveredIndex = -5;
    }

    /// <summary>
    /// A flat value takes priority over a ratio: tunedValue -7 shows -7 in red, tunedRatio 0.15
    /// shows + with the ToPercentage text in green, and both at zero clears the text.
    /// </summary>
    void SetSlotEffectText(int index)
    {
        if (extraSlotEffect[index].tunedValue == 0 && extraSlotEffect[index].tunedRatio == 0)
        {
            slotEffectText[index].text = string.Empty;
            return;
        }

        if (extraSlotEffect[index].tunedValue != 0)
        {
            slotEffectText[index].text = string.Format("效果 {0}{1}", extraSlotEffect[index].tunedValue > 0 ? "+" : "-", Mathf.Abs(extraSlotEffect[index].tunedValue).ToString());
            slotEffectText[index].color = extraSlotEffect[index].tunedValue > 0 ? Color.green : Color.red;
        }
        else
        {
            slotEffectText[index].text = string.Format("效果 {0}{1}", extraSlotEffect[index].tunedRatio > 0 ? "+" : "-", Mathf.Abs(extraSlotEffect[index].tunedRatio).ToPercentage());
            slotEffectText[index].color = extraSlotEffect[index].tunedRatio > 0 ? Color.green : Color.red;
        }
    }

    /// <summary>
    /// Switches the button sprite and disables the slot triggers, which the DragCard event enables
    /// again while a card is dragged; the button's interactable state is left as the BaseCard pace
    /// set it.
    /// </summary>
    public void InitPanel_MijiPace()
    {
        attackButton.GetComponent<Image>().sprite = buttonImage[1];

        for (int i = 0; i < cardsButton.Length; i++)
            cardsButton[i].enabled = false;
        
        hoveredIndex = -5; //重置
    }

    #region 牌槽
    /// <summary>
    /// Placed cards are shown at 0.92 scale and receive the slot's modifier; the attack button
    /// becomes interactable only when this call fills the last empty slot.
    /// </summary>
    void SetCard(int index, SingleBaseCard card)
    {
        filledCards[index] = card;

        card.transform.SetParent(cardsButton[index].transform);
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one * 0.92f;
        card.transform.localRotation = Quaternion.Euler(Vector3.zero);

        card.SetSlotEffect(extraSlotEffect[index]);

        if (AbleToAttack())
            attackButton.interactable = true;
    }

    /// <summary>
    /// The attack button is disabled because a slot is now empty; ReturnAndClearBaseCard runs the
    /// card callback before sending the same event.
    /// </summary>
    void RemoveCard(int index)
    {
        SendEvent("ReturnBaseCardToChooseCard", filledCards[index]); //不知道为什么事件必须要第一个发出来，不然会不停创建新的基础牌堆

        filledCards[index].UponeReturnCardToCardChoose();
        filledCards[index] = null;
        attackButton.interactable = false;
    }

    /// <summary>
    /// True only when all three slots hold a card; the first empty slot ends the scan.
    /// </summary>
    bool AbleToAttack()
    {
        bool isAbletoAttack = true;

        for (int i = 0; i < 3; i++)
        {
            if (filledCards[i] == null)
            {
                isAbletoAttack = false;
                break;
            }
        }

        return isAbletoAttack;
    }

    /// <summary>
    /// Calls CloseCard on every slot card, so all three slots must be filled.
    /// </summary>
    void Fight()
    {                                  
        for (int i = 0; i < 3; i++)
            filledCards[i].CloseCard();
    }
    #endregion

    /// <summary>
    /// 取消牌槽位置卡牌的方式有2种：一种是直接点击牌槽，一种是拖拽牌出牌槽。
    /// </summary>
    void OnReturnCard(int index)
    {
        // Clicks made during a drag, or on an empty slot, do nothing.
        if (BattleSceneUI.operMode == OperMode.Normal && filledCards[index] != null)
            RemoveCard(index);
    }

    /// <summary>
    /// 拖拽放下/替换卡牌
    /// </summary>
    void OnRelease(int index)
    {
        // Hover state is cleared first, whichever branch follows.
        sharedInfoInBattle.isMouseHovered = false;
        cardOutlines[index].enabled = false;

        if (sharedInfoInBattle.currentPace == BattlePace.BaseCard)
        {
            if (BattleSceneUI.operMode == OperMode.Normal) //看是否牌槽有牌，如果有则返回这个牌，不拖牌出来
            {
                if (filledCards[index] != null)
                {
                    ReturnAndClearBaseCard(index);
                    attackButton.interactable = false;
                }
            }
            else if (BattleSceneUI.operMode == OperMode.DragingCard)  //拖牌互相替换
            {
                // Swap: the card already in the slot goes back to the choice area before the
                // dragged card replaces it.
                if (filledCards[index] != null)
                    ReturnAndClearBaseCard(index);

                SetCard(index, (SingleBaseCard)OnMouseUI_Battle.dragedCard);
                // operMode is set to Normal here, before DragCardCompleted is sent.
                BattleSceneUI.operMode = OperMode.Normal;

                SendEvent("DragCardCompleted", null);
            }
        }

        else if (sharedInfoInBattle.currentPace == BattlePace.Miji && BattleSceneUI.operMode == OperMode.DragingCard)
        {
            // The dragged card is kept in a local because DragCardCompleted clears
            // OnMouseUI_Battle.dragedCard; filledCards[index] is read below without a null check,
            // so the slot must hold a card in Miji pace.
            SingleMijiCard card = ((SingleMijiCard)OnMouseUI_Battle.dragedCard);

            // Attack is checked first, so a miji card that targets both types applies to whichever
            // type the slot card has.
            if (card.CardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfAtk) && filledCards[index].CardType == CardType.Attack)
            {
                // The put effect's BoostedValue is computed here, before the put effect itself
                // runs.
                filledCards[index].ChangeValue(card.CardInfo.BoostSelfAtk, GetBoostedValueFromCardPutEffect(card));

                if (IsBothAND(card))
                    filledCards[index].ActivteAtkDefBoth();

                // Completion is sent before the costs; OnMouseUI_Battle then closes the miji card
                // and resets operMode.
                SendEvent("DragCardCompleted", null);

                if (card.CardInfo.costStr != 0)
                    SendEvent("ChangeStrPointInBattle", -card.CardInfo.costStr);

                // Neili is paid when its cost is positive; otherwise a Tili event is sent even
                // when costTili is 0, so costNeiLi 0 with costTili 5 spends 5 Tili.
                if (card.CardInfo.costNeiLi > 0)
                    SendEvent("UseNeliInBattle", card.CardInfo.costNeiLi);
                else
                    SendEvent("UseTiliInBattle", card.CardInfo.costTili);

                // The put effect runs after the cost events are sent and reads strPoint from
                // sharedInfoInBattle at that moment; the act effect is only attached to the card,
                // not run.
                TryExcuteMijiPutEffect(card);
                RecordCardEffect(index, card);
            }
            else if(card.CardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfDef) && filledCards[index].CardType == CardType.Defense)
            {
                // Same steps as the attack branch, using BoostSelfDef.
                filledCards[index].ChangeValue(card.CardInfo.BoostSelfDef, GetBoostedValueFromCardPutEffect(card));
                
                if (IsBothAND(card))
                    filledCards[index].ActivteAtkDefBoth();

                SendEvent("DragCardCompleted", null);

                if (card.CardInfo.costStr != 0)
                    SendEvent("ChangeStrPointInBattle", -card.CardInfo.costStr);

                if (card.CardInfo.costNeiLi > 0)
                    SendEvent("UseNeliInBattle", card.CardInfo.costNeiLi);
                else
                    SendEvent("UseTiliInBattle", card.CardInfo.costTili);

                TryExcuteMijiPutEffect(card);
                RecordCardEffect(index, card);
            }
            else
            {
                // Type mismatch: the drag is cancelled and nothing is paid.
                SendEvent("DragCardCancel", OnMouseUI_Battle.dragedCard);
            }
        }
    }

    /// <summary>
    /// Looks up the put effect by uponPutCardEffect; an empty key or a key missing from
    /// AllMijiEffect skips it, and only strPoint is filled in the args.
    /// </summary>
    void TryExcuteMijiPutEffect(SingleMijiCard card)
    {
        if (card.CardInfo.uponPutCardEffect.IsNullOrEmpty())
            return;

        MijiEffect effect;

        if (DataBaseAccess.AllMijiEffect.TryGetValue(card.CardInfo.uponPutCardEffect, out effect))
        {
            effect.Excute(sharedInfoInBattle.enemy, sharedInfoInBattle.playerBloodPointTrans.position, sharedInfoInBattle.playerHealth,
                                          new MijiEffectArgs()
                                          {
                                              strPoint = sharedInfoInBattle.strPoint
                                          });
        }
    }

    /// <summary>
    /// Same lookup as TryExcuteMijiPutEffect, returning 0 when there is no effect; Miji35Put with
    /// the enemy at half health yields 15.
    /// </summary>
    int GetBoostedValueFromCardPutEffect(SingleMijiCard card)
    {
        if (card.CardInfo.uponPutCardEffect.IsNullOrEmpty())
            return 0;

        MijiEffect effect;

        return DataBaseAccess.AllMijiEffect.TryGetValue(card.CardInfo.uponPutCardEffect, out effect) ? effect.BoostedValue(sharedInfoInBattle.enemy) : 0;
    }

    /// <summary>
    /// True only when the put effect exists and overrides BothAnD, as Miji38Put and Miji39Put do.
    /// </summary>
    bool IsBothAND(SingleMijiCard card)
    {
        if (card.CardInfo.uponPutCardEffect.IsNullOrEmpty())
            return false;

        MijiEffect effect;

        return DataBaseAccess.AllMijiEffect.TryGetValue(card.CardInfo.uponPutCardEffect, out effect) && effect.BothAnD;
    }

    /// <summary>
    /// Uses uponActCardEffect, a key separate from the put effect; the effect and its view are
    /// attached to the slot card.
    /// </summary>
    void RecordCardEffect(int index, SingleMijiCard card)
    {
        if (card.CardInfo.uponActCardEffect.IsNullOrEmpty())
            return;

        MijiEffect effect;

        if (DataBaseAccess.AllMijiEffect.TryGetValue(card.CardInfo.uponActCardEffect, out effect))
        {
            filledCards[index].AddMijiEffect(effect);
            filledCards[index].AddEffectView(card.CardInfo);
        }  
    }

    /// <summary>
    /// Callers handle the attack button: the Normal branch disables it, and the drag branch refills
    /// the slot through SetCard.
    /// </summary>
    void ReturnAndClearBaseCard(int index)
    {
        filledCards[index].UponeReturnCardToCardChoose();
        SendEvent("ReturnBaseCardToChooseCard", filledCards[index]);
        filledCards[index] = null;
    }

    /// <summary>
    /// Scans from slot 0, so with slot 0 filled and slot 1 empty the card lands in slot 1; if every
    /// slot is full, the drag is cancelled.
    /// </summary>
    void PutToClosestSlot()
    {
        bool isAllslotFilled = true;

        for (int i = 0; i < filledCards.Length; i++)
        {
            if (filledCards[i] == null)
            {
                isAllslotFilled = false;
                SetCard(i, (SingleBaseCard)OnMouseUI_Battle.dragedCard);
                BattleSceneUI.operMode = OperMode.Normal;

                SendEvent("DragCardCompleted", null);

                break;
            }
        }

        if (isAllslotFilled)
            SendEvent("DragCardCancel", (SingleBaseCard)OnMouseUI_Battle.dragedCard);
    }

    /// <summary>
    /// Shows or hides the whole button, separately from its interactable state.
    /// </summary>
    public void SetAttackButotn(bool isShow)
    {
        attackButton.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Closes every slot card without animation and empties the slots.
    /// </summary>
    public void ClearHolders()
    {
        for (int i = 0; i < 3; i++)
            ClearCards(i);
    }
    #endregion

    #region EventTrriger
    void OnHoverButton(int index)
    {
        // Hover counts only while the left mouse button is held.
        if (!Input.GetMouseButton(0))
            return;

        cardOutlines[index].enabled = true;
        sharedInfoInBattle.isMouseHovered = true;

        bool isValidTarget = true;

        if (sharedInfoInBattle.currentPace == BattlePace.Miji && BattleSceneUI.operMode == OperMode.DragingCard)
        {
            SingleMijiCard draggingCard = OnMouseUI_Battle.dragedCard as SingleMijiCard;

            // During a Miji drag the outline turns red when the slot card's type is not among the
            // dragged card's targets; BaseCard hovers and other card types stay green.
            if (filledCards[index].CardType == CardType.Attack && !draggingCard.CardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfAtk))
                isValidTarget = false;
            else if (filledCards[index].CardType == CardType.Defense && !draggingCard.CardInfo.mijiCardTypes.Contains(MijiCardTarget.SelfDef))
                isValidTarget = false;
        }

        cardOutlines[index].effectColor = isValidTarget ? Color.green : Color.red;

        hoveredIndex = index;
    }

    void OnMouseExit(int index)
    {
        // Same held-button guard as OnHoverButton, so leaving a slot without the button held keeps
        // the hover state.
        if (!Input.GetMouseButton(0))
            return;

        cardOutlines[index].enabled = false;
        sharedInfoInBattle.isMouseHovered = false;

        hoveredIndex = -5;
    }
    #endregion

    /// <summary>
    /// Empty slots are skipped; isAnim is passed on to CloseCard.
    /// </summary>
    public void ClearCards(int index, bool isAnim = false)
    {
        if (filledCards[index] != null)
        {
            filledCards[index].CloseCard(isAnim);
            filledCards[index] = null;
        }
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "DragCard":
                // A drag disables the attack button and enables the slot triggers, which
                // InitPanel_MijiPace had disabled.
                attackButton.interactable = false;

                for (int i = 0; i < cardsButton.Length; i++)
                    cardsButton[i].enabled = true;
                break;

            case "DragCardCancel":
            case "DragCardCompleted":
                // Attack is enabled again only if all slots are filled; in Miji pace the slot
                // triggers are switched off until the next drag.
                if (AbleToAttack())
                    attackButton.interactable = true;

                if (sharedInfoInBattle.currentPace == BattlePace.Miji)
                {
                    foreach (EventTriggerScriptable item in cardsButton)
                        item.enabled = false;
                }
                break;

            case "DragCardToClosestSlot":
                PutToClosestSlot();
                break;
        }
    }
}
