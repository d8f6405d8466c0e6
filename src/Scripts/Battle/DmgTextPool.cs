/*
 * Init hides and queues every child Text and registers for the ShowDmgText event, which Execute
 * routes to ShowDmgText with a DmgTextArgs. Each shown text is placed at the world point, moved
 * and faded over flyingTime, and the callback passed to Fade hides it and queues it again, so the
 * pool grows only while more texts are in flight than it holds.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飘字池 子物体中的Text为池中对象(不够时复制第一个)
/// 按FacingDir向左上 右上或正上方飘动并渐隐
/// </summary>
public class DmgTextPool : MonoBase
{
    [SerializeField] private float flyingTime = 0.8f;
    [SerializeField] private Vector2 flyingOffset = new Vector2(1f, 1f);

    private Queue<Text> textPool = new Queue<Text>();
    private Text template;

    public override void Init()
    {
        base.Init();
        foreach (var text in GetComponentsInChildren<Text>(true))
        {
            text.gameObject.SetActive(false);
            textPool.Enqueue(text);
        }
        template = textPool.Peek();

        RegisterEvent("ShowDmgText");
    }

    private void ShowDmgText(DmgTextArgs args)
    {
        Text dmgText = textPool.Count > 0 ? textPool.Dequeue() : Instantiate(template.gameObject, transform).GetComponent<Text>();
        dmgText.gameObject.SetActive(true);
        dmgText.text = args.content;
        dmgText.color = args.color;
        dmgText.transform.position = args.worldPos;

        // With flyingOffset (1, 1), Left ends at x − 1, Right at x + 1 and any other direction
        // keeps x; y always rises by 1.
        float x = args.facingDir == FacingDir.Left ? -flyingOffset.x : args.facingDir == FacingDir.Right ? flyingOffset.x : 0f;
        dmgText.transform.DOMoveX(args.worldPos.x + x, flyingTime);
        dmgText.transform.DOMoveY(args.worldPos.y + flyingOffset.y, flyingTime);
        dmgText.Fade(1f, 0f, flyingTime, () =>
        {
            dmgText.gameObject.SetActive(false);
            textPool.Enqueue(dmgText);
        });
    }

    public override void Execute(string eventcode, object args)
    {
        switch (eventcode)
        {
            case "ShowDmgText":
                ShowDmgText((DmgTextArgs)args);
                break;
        }
    }
}
