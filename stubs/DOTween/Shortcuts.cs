// Stand-in for DOTween's shortcut extensions (ShortcutExtensions) and its UI/Audio modules (DOTweenModuleUI,
// DOTweenModuleSprite, DOTweenModuleAudio): each DOxxx makes a tween on the target's value (see Tween.cs). Punch and shake move around the
// start value and end on it. No rendering or audio is affected beyond the stored values.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            DOTween.Make(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, Lerp);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>
        /// snapping is ignored by every move shortcut in this stub, while DOTween rounds the values
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue, duration, Lerp);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.position.x, v => target.position = new Vector3(v, target.position.y, target.position.z), endValue, duration, Lerp);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOTween.Make(target, () => target.position.y, v => target.position = new Vector3(target.position.x, v, target.position.z), endValue, duration, Lerp);

        /// <summary>
        /// elasticity is ignored here and the scale swings along one sine of vibrato half-cycles
        /// shrinking to zero, unlike DOTween, whose punch uses elasticity to shape the back-swing.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.Make(target, () => target.localScale, v => target.localScale = v, Vector3.zero, duration,
                (start, _, p) => start + punch * (float)(Math.Sin(p * Math.PI * Math.Max(1, vibrato)) * (1 - p)));

        /// <summary>
        /// randomness and snapping are ignored and the offset follows fixed sine and cosine waves
        /// on x and y, unlike DOTween, which picks random shake directions.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, Vector3.zero, duration,
                (start, _, p) => start + new Vector3((float)Math.Sin(p * vibrato * 7.1), (float)Math.Cos(p * vibrato * 5.3), 0f) * strength * (p >= 1f ? 0f : fadeOut ? 1f - p : 1f));
    }

    public static class DOTweenModuleUI
    {
        static Color Lerp(Color a, Color b, float p) => Color.Lerp(a, b, p);
        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.Make(target, () => target.color, v => target.color = v, endValue, duration, Lerp);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.Make(target, () => target.color.a, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue, duration, Lerp);

        public static Tweener DOColor(this Image target, Color endValue, float duration) => ((Graphic)target).DOColor(endValue, duration);
        public static Tweener DOColor(this Text target, Color endValue, float duration) => ((Graphic)target).DOColor(endValue, duration);
        public static Tweener DOFade(this Image target, float endValue, float duration) => ((Graphic)target).DOFade(endValue, duration);
        public static Tweener DOFade(this Text target, float endValue, float duration) => ((Graphic)target).DOFade(endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            DOTween.Make(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp);
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.Make(target, () => target.color.a, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue, duration, (a, b, p) => a + (b - a) * p);
    }

    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration) =>
            DOTween.Make(target, () => target.volume, v => target.volume = v, endValue, duration, (a, b, p) => a + (b - a) * p);
    }
}
