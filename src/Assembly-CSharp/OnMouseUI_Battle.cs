/*
 * Carries the card being dragged in battle. A DragCard event reparents the card under this object
 * and starts per-frame mouse following. DragCardCompleted or DragCardCancel stops the following
 * and clears the static dragedCard that PlayerCardHolderInBattle reads. A release away from every
 * slot is resolved here according to the pace; a release over a slot is handled by
 * PlayerCardHolderInBattle.
 */
using UnityEngine;

public class OnMouseUI_Battle : MonoBase 
{
    public bool isOnTarget;
    /// <summary>
    /// Per-frame action run by Update: null when idle, DragingUpdate while a card is held.
    /// </summary>
    System.Action UpdateAct;

    /// <summary>
    /// Static so PlayerCardHolderInBattle can read the dragged card directly; it is null outside a
    /// drag.
    /// </summary>
    public static SingleCard dragedCard;

    SharedInfoInBattle sharedInfoInBattle;

    public void Init(SharedInfoInBattle _shareinfo)
    {
        base.Init();
        UpdateAct = null;

        RegisterEvent("DragCard");
        RegisterEvent("DragCardCompleted");
        RegisterEvent("DragCardCancel");
        sharedInfoInBattle = _shareinfo;
    }

    void Update()
    {
        if (UpdateAct != null)
            UpdateAct();
    }

    void DragMode()
    {
        UpdateAct = DragingUpdate;
    }

    /// <summary>
    /// Also resets the shared BattleSceneUI.operMode to Normal, which the slot code checks before
    /// it accepts clicks or drops.
    /// </summary>
    void NormalMode()
    {
        BattleSceneUI.operMode = OperMode.Normal;
        UpdateAct = null;
    }

    void DragingUpdate()
    {
        // Maps the mouse into a space 750 units high, centred on the parent and widened by the
        // aspect ratio; at 1920x1080 the top-right corner gives about (666.7, 375).
        var mousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition) - Vector3.one * 0.5f;
        this.transform.localPosition = new Vector2(mousePos.x * Screen.width / Screen.height * 750, mousePos.y * 750); 

        // Handles only releases that are not over a slot: in BaseCard pace the card snaps to the
        // first empty slot, and in Miji pace the drag is cancelled.
        if (Input.GetMouseButtonUp(0) && !sharedInfoInBattle.isMouseHovered)
        {
            if (sharedInfoInBattle.currentPace == BattlePace.BaseCard)
                SendEvent("DragCardToClosestSlot", dragedCard);

            else if (sharedInfoInBattle.currentPace == BattlePace.Miji)
                SendEvent("DragCardCancel", dragedCard);
        }
    }

    void SetCard(SingleCard card)
    {
        card.transform.SetParent(this.transform);
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;
        card.transform.localRotation = Quaternion.Euler(Vector3.zero);

        dragedCard = card;

        DragMode();
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "DragCard":
                SetCard((SingleCard)args);
                break;

            // A placed Miji card is closed here, while a base card stays in its slot, so for base
            // cards only the reference is dropped.
            case "DragCardCompleted":
                NormalMode();
                if (sharedInfoInBattle.currentPace == BattlePace.Miji)
                    dragedCard.CloseCard(false);

                dragedCard = null;
                break;

            case "DragCardCancel":
                NormalMode();
                dragedCard = null;
                break;
        }
    }
}
