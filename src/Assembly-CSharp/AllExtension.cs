/*
 * Extension helpers shared by the UI: rich-text wrapping, percentage text, hex colour parsing,
 * copy-with-override for Color and Vector3, a guarded SetActive, a random list pick, and DOTween
 * animations. Each fade helper first sets its start value and then starts a tween, so the result
 * does not depend on earlier state, and it invokes the optional callback when the tween completes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class AllExtension
{
    #region String

    public static bool IsNullOrEmpty(this string s)
    {
        return string.IsNullOrEmpty(s);
    }

    /// <summary>
    /// 富文本颜色 hex不带#, 例如 "ff0000ff"
    /// </summary>
    public static string WrapColorDeco(this string s, string hex)
    {
        // The hex is inserted as given, so "hi".WrapColorDeco("ff0000ff") gives
        // "<color=#ff0000ff>hi</color>".
        return $"<color=#{hex}>{s}</color>";
    }

    public static string WrapSizeDeco(this string s, int size)
    {
        return $"<size={size}>{s}</size>";
    }

    /// <summary>
    /// 0.15 => "15%"
    /// </summary>
    public static string ToPercentage(this float f)
    {
        // Math.Round rounds halves to even by default, so 0.125f gives 12.5, which becomes "12%",
        // while 0.15f gives "15%".
        return (int)Math.Round(f * 100) + "%";
    }

    #endregion

    #region Color And Vector

    /// <summary>
    /// "#RRGGBB" 或 "#RRGGBBAA"
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.TrimStart('#');
        // Each channel reads two hex digits at offset i, and a missing pair counts as 1. So
        // "#FF8000" becomes r=1, g=128/255≈0.5, b=0, a=1.
        float Channel(int i) => i + 2 <= hex.Length ? Convert.ToInt32(hex.Substring(i, 2), 16) / 255f : 1f;
        return new Color(Channel(0), Channel(2), Channel(4), Channel(6));
    }

    public static Color WithCol(this Color c, float? r = null, float? g = null, float? b = null, float? a = null)
    {
        // Null arguments keep the source channel, so c.WithCol(a: 0) is a transparent copy with
        // the same RGB.
        return new Color(r ?? c.r, g ?? c.g, b ?? c.b, a ?? c.a);
    }

    public static Vector3 WithV3(this Vector3 v, float? x = null, float? y = null, float? z = null)
    {
        return new Vector3(x ?? v.x, y ?? v.y, z ?? v.z);
    }

    #endregion

    #region GameObject And Collections

    /// <summary>
    /// 状态不同时才调用SetActive
    /// </summary>
    public static void SetActive_Check(this GameObject go, bool isActive)
    {
        if (go.activeSelf != isActive)
        {
            go.SetActive(isActive);
        }
    }

    public static T GetRandom<T>(this List<T> list)
    {
        // Range with int arguments excludes the upper bound, so the index is 0..Count-1. An empty
        // list gives index 0 and the indexer throws.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    #endregion

    #region Tween

    public static void Fade(this Graphic graphic, float from, float to, float duration, Action onDone = null)
    {
        // Only alpha is snapped to from; RGB is kept.
        graphic.color = graphic.color.WithCol(a: from);
        graphic.DOFade(to, duration).OnComplete(() => onDone?.Invoke());
    }

    public static void Fade(this CanvasGroup canvasGroup, float from, float to, float duration, Action onDone = null)
    {
        canvasGroup.alpha = from;
        canvasGroup.DOFade(to, duration).OnComplete(() => onDone?.Invoke());
    }

    /// <summary>
    /// 数值或图标变化时的提示 轻微弹动一下
    /// </summary>
    public static void BuffHint(this Graphic graphic)
    {
        // Passing true completes any running tweens on the transform first, so the scale settles
        // before the new punch and repeated hints do not stack.
        graphic.transform.DOKill(true);
        // Punch of 0.3 in scale over 0.3s, with vibrato 10 and elasticity 1.
        graphic.transform.DOPunchScale(Vector3.one * 0.3f, 0.3f, 10, 1);
    }

    /// <summary>
    /// 先变成目标颜色 再变回原来的颜色
    /// </summary>
    public static void ColorTune(this Graphic graphic, Color color, float duration)
    {
        // The colour is captured before it is overwritten so the tween can return to it.
        Color originalColor = graphic.color;
        graphic.color = color;
        graphic.DOColor(originalColor, duration);
    }

    /// <summary>
    /// 屏幕上的状态图标 放大出现后缩小消失 结束后回调(回收到池里)
    /// </summary>
    public static void ClosingBuffHint(this SpriteRenderer spriteRenderer, Action onDone)
    {
        spriteRenderer.transform.localScale = Vector3.one * 1.5f;
        // Starts at 1.5x and shrinks to 0 over 1s with InQuint, so the icon stays large for most
        // of the time and then collapses quickly.
        spriteRenderer.transform.DOScale(0f, 1f).SetEase(Ease.InQuint).OnComplete(() => onDone());
    }

    #endregion
}
