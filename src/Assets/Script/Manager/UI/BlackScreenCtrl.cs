/*
 * Drives one full-screen Image with DOTween. It can fade to black and run a callback, optionally
 * fading back and hiding; show text over the black; or tint an illustration sprite from black to
 * white and back. Init must run first: it sets Instance, clears the alpha and text, and hides the
 * object. Each fade kills earlier tweens on the image, so a new request takes over from the
 * current alpha.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每个场景的黑屏 挂在全屏的黑色Image上(通常叫BlackPanel) 子物体有一个Text用来显示文字
/// 不显示时隐藏物体
/// </summary>
public class BlackScreenCtrl : MonoBehaviour
{
    public static BlackScreenCtrl Instance;

    private Image blackImage;   //本物体上的Image 也用来显示插图
    private Text contentText;   //子物体中的Text

    public void Init()
    {
        Instance = this;
        blackImage = GetComponent<Image>();
        contentText = GetComponentInChildren<Text>(true);
        // Starts transparent so the first fade to black begins from alpha 0.
        blackImage.color = new Color(0f, 0f, 0f, 0f);
        contentText.text = string.Empty;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 渐黑 执行whileBlack isFadeBack为true时再渐亮
    /// </summary>
    public void ShowBlackScreen_NoText(bool isFadeBack, float fadeInTime, float fadeOutTime, Action whileBlack)
    {
        FadeToBlack(fadeInTime, () =>
        {
            whileBlack?.Invoke();
            if (isFadeBack)
            {
                // Hide runs only after the fade-out finishes; it clears the text and deactivates
                // the object.
                blackImage.DOFade(0f, fadeOutTime).OnComplete(Hide);
            }
        });
    }

    /// <summary>
    /// 渐黑后执行onBlack 保持黑屏
    /// </summary>
    public void ShowBlackScreen_NoText(float fadeInTime, Action onBlack)
    {
        // isFadeBack is false, so the screen stays black and the fade-out time is unused.
        ShowBlackScreen_NoText(false, fadeInTime, 0f, onBlack);
    }

    /// <summary>
    /// 渐黑 显示文字 停留holdTime后执行done
    /// </summary>
    public void ShowBlackScreen_WithText(float holdTime, float fadeTime, string text, Action done)
    {
        // The coroutine starts once the screen is black; fadeTime is used for both the black fade
        // and the text fade.
        FadeToBlack(fadeTime, () => StartCoroutine(ShowTextCo(holdTime, fadeTime, text, done)));
    }

    /// <summary>
    /// 黑屏上渐显一张插图
    /// </summary>
    public void ShowBlackScreenWithImg(Sprite img, float fadeTime, Action done)
    {
        gameObject.SetActive(true);
        blackImage.DOKill();
        blackImage.sprite = img;
        // Image colour multiplies the sprite, so tinting from black to white reveals it at its
        // true colours.
        blackImage.color = Color.black;
        blackImage.DOColor(Color.white, fadeTime).OnComplete(() => done?.Invoke());
    }

    /// <summary>
    /// 插图渐隐回黑屏
    /// </summary>
    public void FadeIllution(float fadeTime, Action done)
    {
        blackImage.DOKill();
        blackImage.DOColor(Color.black, fadeTime).OnComplete(() =>
        {
            // The sprite is cleared so later black fades show a plain colour.
            blackImage.sprite = null;
            done?.Invoke();
        });
    }

    private void FadeToBlack(float fadeTime, Action onBlack)
    {
        gameObject.SetActive(true);
        blackImage.DOKill();
        // RGB is forced to black but alpha is kept. A screen caught at alpha 0.4 mid fade-out
        // therefore fades 0.4→1 without a jump.
        blackImage.color = Color.black.WithCol(a: blackImage.color.a);
        blackImage.DOFade(1f, fadeTime).OnComplete(() => onBlack());
    }

    private IEnumerator ShowTextCo(float holdTime, float fadeTime, string text, Action done)
    {
        contentText.text = text;
        // holdTime is counted from the start of the text fade-in, and the text stays until Hide
        // clears it.
        contentText.Fade(0f, 1f, fadeTime);
        yield return new WaitForSeconds(holdTime);
        done?.Invoke();
    }

    private void Hide()
    {
        contentText.text = string.Empty;
        gameObject.SetActive(false);
    }
}
