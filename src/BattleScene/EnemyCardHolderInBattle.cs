/*
 * Shows the enemy's three cards in battle and lets the player drop a dragged Miji card onto one.
 * Init wires the slots' hover callbacks and subscribes to drag events. The slot triggers are on
 * only while a drag runs in the Miji pace. Hovering with the button held outlines a slot green or
 * red by compatibility and records hoveredIndex; Update resolves the drop on release. A valid drop
 * lowers the card's value, pays the Miji costs through events, runs the card's put effect and
 * attaches its act effect to the enemy card.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyCardHolderInBattle : MonoBase
{
    /// <summary>
    /// Three entries are expected; every loop here indexes slots 0 to 2 without bounds checks.
    /// </summary>
    [SerializeField] private EventTriggerScriptable[] cardsHold;
    private SingleBaseCard[] filledCards;
    private Outline[] cardOutlines;
    /// <summary>
    /// -5 means no slot is hovered; Update ignores any negative value.
    /// </summary>
    int hoveredIndex = -5;

    /// <summary>
    /// Read and written here: isMouseHovered and currentPace, plus the enemy and player data passed
    /// to effects.
    /// </summary>
    private SharedInfoInBattle sharedInfoInBattle;

    public SingleBaseCard[] FilledCards
    {
        get => filledCards;
        set => filledCards = value;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(SharedInfoInBattle _shareinfo)
    {
        base.Init();
        filledCards = new SingleBaseCard[3];
        cardOutlines = new Outline[3];

        for (int i = 0; i < 3; i++)
        {
            // Copying i gives each lambda its own index; capturing i itself would give all three
            // the final value 3.
            int tempIndex = i;
            cardsHold[i].SetEnterAction(() => OnHoverButton(tempIndex));
            cardsHold[i].SetExitAction(() => OnMouseExitCard(tempIndex));
            cardOutlines[i] = cardsHold[i].GetComponent<Outline>();
            // Outlines start hidden and show only while a slot is hovered during a drag.
            cardOutlines[i].enabled = false;
        }

        // These three events reach Execute, which turns the slot triggers on and off.
        RegisterEvent("DragCard");
        RegisterEvent("DragCardCancel");
        RegisterEvent("DragCardCompleted");
        sharedInfoInBattle = _shareinfo;
    }

    /// <summary>
    /// Reparents the three given cards into the slots at 0.92 scale and disables the triggers until
    /// a drag starts.
    /// </summary>
    public void InitPanel_BasePace(SingleBaseCard[] enemycards)
    {
        // The array reference is kept, so ClearCards also writes nulls into the caller's array.
        filledCards = enemycards;
        for (var i = 0; i < 3; i++)
        {
            var filledBaseCard = filledCards[i];
            filledBaseCard.transform.SetParent(cardsHold[i].transform);
            filledBaseCard.transform.localPosition= Vector3.zero;
            filledBaseCard.transform.localScale = Vector3.one * 0.92f;
            filledBaseCard.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        foreach (var eventTriggerScriptable in cardsHold)
        {
            eventTriggerScriptable.enabled = false;
        }

        hoveredIndex = -5;
    }

    /// <summary>
    /// Drops are resolved on the release frame, and only while a slot is hovered.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (sharedInfoInBattle.isMouseHovered)
            {
                if (hoveredIndex>=0)
                {
                    OnRelease(hoveredIndex);
                    // Reset so a later release without a new hover does nothing.
                    hoveredIndex = -5;
                }
            }
        }
    }

    /// <summary>
    /// Outside the Miji pace or a drag, this only clears the hover flag and outline.
    /// </summary>
    private void OnRelease(int index)
    {
        sharedInfoInBattle.isMouseHovered = false;
        cardOutlines[index].enabled = false;

        if (sharedInfoInBattle.currentPace == BattlePace.Miji && BattleSceneUI.operMode==OperMode.DragingCard)
        {
            // The cast requires the dragged object to be a Miji card.
            var mijiCard = ((SingleMijiCard)OnMouseUI_Battle.dragedCard);
            // An EnemyAtk card must land on an Attack card and an EnemyDef card on a Defense card;
            // any other pairing cancels the drag.
            if (mijiCard.CardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyAtk)&&filledCards[index].CardType == CardType.Attack)
            {
                //减少相应的敌方敌方数值
                filledCards[index].ChangeValue(-mijiCard.CardInfo.ReduceEnemyAtk);
                // This object is registered for DragCardCompleted, so Execute turns the slot
                // triggers off.
                SendEvent("DragCardCompleted");
                // The strength cost is sent negated: a costStr of 2 sends -2.
                if (mijiCard.CardInfo.costStr != 0)
                {
                    SendEvent("ChangeStrPointInBattle", -mijiCard.CardInfo.costStr);
                }

                // Neili is charged when its cost is positive; otherwise the Tili cost is sent,
                // even when it is 0.
                if (mijiCard.CardInfo.costNeiLi > 0)
                {
                    SendEvent("UseNeliInBattle", mijiCard.CardInfo.costNeiLi);
                }
                else
                {
                    SendEvent("UseTiliInBattle", mijiCard.CardInfo.costTili);
                }

                // The put effect runs now; the act effect is attached to the targeted enemy card.
                TryExcuteMijiPutEffect(mijiCard);
                RecordCardEffect(index,mijiCard);
            }
            else if (mijiCard.CardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyDef)&&filledCards[index].CardType == CardType.Defense)
            {
                // Same flow as the attack branch, using the defense reduction.
                filledCards[index].ChangeValue(-mijiCard.CardInfo.ReduceEnemyDef);
                SendEvent("DragCardCompleted");
                if (mijiCard.CardInfo.costStr != 0)
                {
                    SendEvent("ChangeStrPointInBattle", -mijiCard.CardInfo.costStr);
                }

                if (mijiCard.CardInfo.costNeiLi > 0)
                {
                    SendEvent("UseNeliInBattle", mijiCard.CardInfo.costNeiLi);
                }
                else
                {
                    SendEvent("UseTiliInBattle", mijiCard.CardInfo.costTili);
                }

                TryExcuteMijiPutEffect(mijiCard);
                RecordCardEffect(index,mijiCard);
            }
            else
            {
                // A wrong pairing also turns the slot triggers off through Execute.
                SendEvent("DragCardCancel", OnMouseUI_Battle.dragedCard);
            }
        }
    }
    
    /// <summary>
    /// Looks up the card's put-effect key in the shared effect table; an empty or unknown key does
    /// nothing.
    /// </summary>
    private void TryExcuteMijiPutEffect(SingleMijiCard card)
    {
        if (card.CardInfo.uponPutCardEffect.IsNullOrEmpty())
        {
            return;
        }

        if (DataBaseAccess.AllMijiEffect.TryGetValue(card.CardInfo.uponPutCardEffect, out var effect))
        {
            // The effect gets the enemy, the player's blood point position and the player's
            // health, with null as the last argument.
            effect.Excute(sharedInfoInBattle.enemy, sharedInfoInBattle.playerBloodPointTrans.position, sharedInfoInBattle.playerHealth, null);
        }
    }

    /// <summary>
    /// Attaches the card's act effect, and its view, to the enemy card; an empty or unknown key
    /// does nothing.
    /// </summary>
    private void RecordCardEffect(int index,SingleMijiCard card)
    {
        if (card.CardInfo.uponActCardEffect.IsNullOrEmpty())
        {
            return; 
        }

        if (DataBaseAccess.AllMijiEffect.TryGetValue(card.CardInfo.uponActCardEffect, out var effect))
        {
            filledCards[index].AddMijiEffect(effect);
            filledCards[index].AddEffectView(card.CardInfo);
        }
    }

    public void ClearHolders()
    {
        for (var i = 0; i < 3; i++)
        {
            ClearCards(i);
        }
    }

    // 鼠标进入范围时
    private void OnHoverButton(int index)
    {
        // Ignored unless the left button is held, so a plain mouse-over shows nothing.
        if (!Input.GetMouseButton(0))
        {
            return;
        }

        cardOutlines[index].enabled = true;
        sharedInfoInBattle.isMouseHovered = true;

        // Slots that are neither Attack nor Defense, and hovers outside a drag, stay green.
        bool canUse = true;
        //当前玩家在使用秘籍
        if (BattleSceneUI.operMode==OperMode.DragingCard)
        {
            var draggingCard = (SingleMijiCard)OnMouseUI_Battle.dragedCard;
            if (filledCards[index].CardType == CardType.Attack)
            {
                if (!draggingCard.CardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyAtk))
                {
                    canUse = false;
                }
            }
            else if (filledCards[index].CardType == CardType.Defense)
            {
                if (!draggingCard.CardInfo.mijiCardTypes.Contains(MijiCardTarget.EnemyDef))
                {
                    canUse = false;
                }
            }
        }
        cardOutlines[index].effectColor = canUse ? Color.green : Color.red;
        // Recorded even when red; OnRelease checks the pairing again.
        hoveredIndex = index;
    }

    private void OnMouseExitCard(int index)
    {
        // Exits without the button held keep the hover state.
        if (!Input.GetMouseButton(0))
        {
            return;
        }
        cardOutlines[index].enabled = false;
        sharedInfoInBattle.isMouseHovered = false;
        hoveredIndex = -5;
    }

    /// <summary>
    /// The slot is nulled after closing, so a second clear of the same slot does nothing.
    /// </summary>
    public void ClearCards(int index, bool isAnim = false)
    {
        if (filledCards[index] != null)
        {
            filledCards[index].CloseCard(isAnim);
            filledCards[index] = null;
        }
    }

    /// <summary>
    /// DragCard enables the triggers only in the Miji pace; a cancel or completion disables them
    /// again, which is also their initial state.
    /// </summary>
    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "DragCard":
                if (sharedInfoInBattle.currentPace!=BattlePace.Miji)
                {
                    return;
                }
                foreach (var eventTriggerScriptable in cardsHold)
                {
                    eventTriggerScriptable.enabled = true;
                }
                break;
            case "DragCardCancel":
            case "DragCardCompleted":
                foreach (var eventTriggerScriptable in cardsHold)
                {
                    eventTriggerScriptable.enabled = false;
                }
                break;
        }
    }
}
