/*
 * Plays queued story conversations through DialogView. Each StartDialog call enqueues a Dialogue.
 * A parallel queue gets either a finish action or a list of per-choice actions. A conversation
 * starts at once only when nothing is playing; otherwise it waits for the current one to end.
 * Input advances line by line, an optional choice panel follows the last line, and the picked
 * choice decides which action runs when the conversation ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlotTalk : MonoBase
{
    public DialogView dialogView;

    private List<DialogueText> currentDialogs;
    
    private Queue<Dialogue> dialogQueue;

    // 每段排队对话自己的结束方法和选项结果
    private Queue<(Action, List<Action>)> dialogActsQueue;

    
    protected CanvasGroup canvasGroup;

    private EndText endText;

    private Action finishAction;

    private bool isChosen;

    private bool isTalking;

    private int speechIndex;

    private List<Action> consequencesAct=new List<Action>();

    #region Standard Functions

    private void Update()
    {
         // Click, Space or Enter advance only during a conversation; the first press on a line
         // still typing just completes it.
         if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
         {
             if (isTalking)
             {
                // 跳转下一位说话
                    NextTalk();
             }
        }

        // P skips the rest of the conversation: typing is completed, then the index jumps to the
        // end so NextTalk goes straight to the choice panel or the ending.
        if (Input.GetKeyDown(KeyCode.P) && isTalking)
        {
            if (!dialogView.isFinishTyping())
            {
                    dialogView.CompleteTypingDialog();
            }

            speechIndex = currentDialogs.Count;
            NextTalk();
        }
    }

    public override void Init()
    {
        base.Init();

        canvasGroup = GetComponent<CanvasGroup>();
        speechIndex = 0;
        isTalking = false;
        dialogQueue = new Queue<Dialogue>();
        dialogActsQueue = new Queue<(Action, List<Action>)>();

        dialogView = GetComponent<DialogView>();
        dialogView.InitComponent();
        
        RegisterEvent("StatPlotTalk");


        Hide();
    }

    public void StartDialog(Dialogue dialog, Action finishAct = null)
    {
        dialogQueue.Enqueue(dialog);
        dialogActsQueue.Enqueue((finishAct, new List<Action>()));
        // A count of 1 means only the dialogue just added is waiting; if one is already playing,
        // it stays queued until EndofText dequeues it.
        if (dialogQueue.Count == 1 && !isTalking) // 没有在说话
        {
            NextParagraph(dialogQueue.Dequeue());
        }
    }

    public void StartDialog(Dialogue dialog, List<Action> actions)
    {
        dialogQueue.Enqueue(dialog);
        // No finish action here; the action tied to the picked choice becomes the finish action.
        dialogActsQueue.Enqueue((null, actions));
        
        if (dialogQueue.Count == 1 && !isTalking) // 没有在说话
        {
            NextParagraph(dialogQueue.Dequeue());
        }
    }

    // change the current dialog
    private void NextParagraph(Dialogue dialog)
    {
        (finishAction, consequencesAct) = dialogActsQueue.Dequeue();
        // The matching acts were dequeued just above with the dialogue, keeping both queues in
        // step.
        Show();

        isTalking = true;
        isChosen = false;
        speechIndex = 0;

        currentDialogs = dialog.dialogueText;
        endText = dialog.endText;

        ProceedDialogText();
    }


    private void ProceedDialogText()
    {
        // dialogueText must have at least one entry.
        dialogView.ShowDialog(currentDialogs[speechIndex].HeroID, currentDialogs[speechIndex].TalkText);
    }

    private void NextTalk()
    {
        if (dialogView.isFinishTyping())
        {
            speechIndex++;

            if (speechIndex < currentDialogs.Count)
            {
                ProceedDialogText();
            }
            else
            {
                // 这一段对话所有字都说完了
                if (isChosen == false && !string.IsNullOrEmpty(endText.ChooseText))
                {
                    // A choice is offered only when endText has a prompt and none was made yet;
                    // otherwise the conversation ends.
                    StartChoose();
                }
                else
                {
                    EndofText();
                }
            }
        }
        else
        {
            // 如果还在字按板显示则跳过结算
            dialogView.CompleteTypingDialog();
        }
    }

    private void StartChoose()
    {
        dialogView.UpdateChoosePanel(endText.ChooseText, endText.Choose);
        LoadChooseConsequence();
    }


    private void LoadChooseConsequence()
    {
        for (int i = 0; i < endText.Choose.Count; i++)
        {
            int index = i;
            dialogView.buttonListener[i] = () => { LoadButtonAction(index); };
        }
    }

    private void LoadButtonAction(int index)
    {
        //选过选择

        isChosen = true;
        // A choice with no matching consequence keeps the current finish action; with two actions,
        // the third button leaves finishAction as it was (null for the list overload).
        var hasAct = consequencesAct.Count > index;
        switch (index)
        {
            case 0:
                if (hasAct) finishAction = consequencesAct[0];
                break;
            case 1:
                if (hasAct) finishAction = consequencesAct[1];
                break;
            case 2:
                if (hasAct) finishAction = consequencesAct[2];
                break;
        }

        // 关闭选择Panel
        dialogView.ChoosePack.gameObject.SetActive(false);
        EndofText();
    }

    private void EndofText()
    {
        isTalking = false;

        //是否还有后续座位对话
        if (dialogQueue.Count > 0)
        {
            // With more queued, the finish action runs at once and the next conversation starts
            // without fading or hiding the panel.
            finishAction?.Invoke();
            NextParagraph(dialogQueue.Dequeue());
        }
        else
        {
            // Last in the queue: the portraits fade out first, then the view hides and the finish
            // action runs.
            dialogView.EndofText(() =>
            {
                Hide();
                if (finishAction != null)
                        finishAction.Invoke();
            });
        }
    }

    #endregion

    #region Show/Hide

    // 立马变成1
    public void Show()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        gameObject.SetActive(true);
    }

    // 立马变成0
    public void Hide()
    {
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
       // Deactivating also stops Update, so input is ignored while hidden.
       gameObject.SetActive(false);
    }

    #endregion

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            //接受开始对话命令
            case "StatPlotTalk":
                var talkArgs = (StartTalkArgs)args;
                // The dialogue is looked up by talkID's string form; a non-empty choice-action
                // list selects the overload that ties actions to choices, otherwise finishAct is
                // used.
                var dialogue = DataBaseAccess.GetPlotTalk(talkArgs.talkID.ToString());

                if ( talkArgs.ChosableFinishAction == null || talkArgs.ChosableFinishAction.Count == 0 )
                {
                    StartDialog(dialogue, talkArgs.finishAct);    
                }
                else
                {
                    StartDialog(dialogue,talkArgs.ChosableFinishAction);   
                }
                
            break;
        }
    }
    

}
