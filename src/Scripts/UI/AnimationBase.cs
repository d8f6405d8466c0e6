/*
 * Runs typewriter text and horizontal slide animations, keyed by the Text or Transform they act
 * on. TypeString restarts the coroutine for its Text and records the full string; the record is
 * removed when typing ends or when InstanceFinishTyping writes the full string, and
 * IsFinishedTyping reports its absence. SlideInOrOut kills earlier tweens on the target and tweens
 * its local x relative to the first position it saw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用动画 常驻单例(和GameManager放在一起)
/// </summary>
public class AnimationBase : Singleton<AnimationBase>
{
    public enum SlideType
    {
        SlideRight,
    }

    [SerializeField] private float typingInterval = 0.03f;
    [SerializeField] private float slideDistance = 1000f;

    private Dictionary<Text, string> typingContents = new Dictionary<Text, string>();
    private Dictionary<Text, Coroutine> typingCos = new Dictionary<Text, Coroutine>();
    private Dictionary<Transform, Vector3> slideOriginPos = new Dictionary<Transform, Vector3>();

    #region Typing

    /// <summary>
    /// 打字机效果 逐字显示
    /// </summary>
    public void TypeString(Text text, string content)
    {
        // The old coroutine is stopped before both entries are replaced, so two coroutines never
        // write the same Text at once.
        if (typingCos.TryGetValue(text, out var co))
        {
            StopCoroutine(co);
        }
        typingContents[text] = content;
        typingCos[text] = StartCoroutine(TypeCo(text, content));
    }

    /// <summary>
    /// 立即显示全部内容
    /// </summary>
    public void InstanceFinishTyping(Text text)
    {
        if (!typingContents.TryGetValue(text, out var content))
        {
            return;
        }
        StopCoroutine(typingCos[text]);
        text.text = content;
        typingContents.Remove(text);
    }

    public bool IsFinishedTyping(Text text)
    {
        return !typingContents.ContainsKey(text);
    }

    private IEnumerator TypeCo(Text text, string content)
    {
        // Shows one more character every typingInterval: with 0.03, a 3-character string ends
        // after about 0.09 s. An empty string runs no step and clears its record at once, leaving
        // text.text unchanged.
        for (int i = 1; i <= content.Length; i++)
        {
            text.text = content.Substring(0, i);
            yield return new WaitForSeconds(typingInterval);
        }
        typingContents.Remove(text);
    }

    #endregion

    #region Slide

    /// <summary>
    /// isSlideOut为true时滑出屏幕 false时滑回原位
    /// </summary>
    public void SlideInOrOut(SlideType slideType, bool isSlideOut, Transform target, float duration, Action onDone = null)
    {
        if (!slideOriginPos.TryGetValue(target, out var originPos))
        {
            // Only the first call records the origin, so later slides return there even if the
            // target has moved since.
            originPos = slideOriginPos[target] = target.localPosition;
        }
        target.DOKill();
        target.DOLocalMoveX(isSlideOut ? originPos.x + slideDistance : originPos.x, duration).OnComplete(() => onDone?.Invoke());
    }

    #endregion

    public void StartExternalCoroutine(IEnumerator routine)
    {
        StartCoroutine(routine);
    }
}
