/*
 * Shows short-lived buff hint sprites from a fixed pool made of the child SpriteRenderers. Init
 * hides every child renderer and queues it. Each ShowOnScreenHint event takes one renderer from
 * the queue, sets its sprite and position and starts ClosingBuffHint, whose completion callback
 * hides the renderer and queues it again.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class OnScreenHintSprite : MonoBase 
{
    Queue<SpriteRenderer> spriteQueue = new Queue<SpriteRenderer>();

    public override void Init()
    {
        base.Init();
        
        GetComponentsInChildren<SpriteRenderer>(true).ToList().ForEach(x => 
        {
            x.gameObject.SetActive(false);
            spriteQueue.Enqueue(x);
        });

        RegisterEvent("ShowOnScreenHint");
    }

    void ClosingBuffHint(OnScreenBuffHintArgs args)
    {
        // The pool never grows: when more hints are showing than there are child renderers,
        // Dequeue throws InvalidOperationException.
        var _spriteRenderer = spriteQueue.Dequeue();

        _spriteRenderer.gameObject.SetActive(true);
        _spriteRenderer.sprite = args.sprite;
        _spriteRenderer.transform.position = args.pos;

        _spriteRenderer.ClosingBuffHint(
            () => 
            {
                _spriteRenderer.gameObject.SetActive(false);
                spriteQueue.Enqueue(_spriteRenderer);
            });
    }

    public override void Execute(string eventcode, object data)
    {
        switch (eventcode)
        {
            case "ShowOnScreenHint":
                var hintArgs = (OnScreenBuffHintArgs)data;
                ClosingBuffHint(hintArgs);
                break;
        }
    }
}
