// Replaces DOTween's shortcut extensions (DG.Tweening): a small working replacement with the DO… methods that src/ calls.
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // A tween of a value read from the target when the tween starts, written back through lerp(start, end, progress).
        static Tweener Make<T>(object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            return new Tweener(target, duration, () =>
            {
                T from = get();
                return p => set(lerp(from, end, p));
            });
        }
        static Tweener Make(object target, float duration, Func<float> get, Action<float> set, float end) => Make(target, duration, get, set, end, Mathf.LerpUnclamped);
        static Tweener Make(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool snapping = false)
        {
            return Make(target, duration, get, set, end, (a, b, p) => Snap(Vector3.LerpUnclamped(a, b, p), snapping));
        }
        static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        static Tweener Fade(object target, float duration, Func<Color> get, Action<Color> set, float end)
        {
            return Make(target, duration, () => get().a, a => { Color c = get(); c.a = a; set(c); }, end);
        }

        // ---- Transform ----
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Make(target, duration, () => target.position, v => target.position = v, endValue, snapping);
        /// <summary>
        /// The position is written directly here, whereas DOTween's Rigidbody DOMove moves the body
        /// through Rigidbody.MovePosition.
        /// </summary>
        public static Tweener DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false)
            => Make(target, duration, () => target.position, v => target.position = v, endValue, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Make(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => Make(target, duration, () => target.localPosition.y, y => { Vector3 v = target.localPosition; v.y = snapping ? Mathf.Round(y) : y; target.localPosition = v; }, endValue);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Make(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => Make(target, duration, () => target.localScale.x, x => { Vector3 v = target.localScale; v.x = x; target.localScale = v; }, endValue);
        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => Make(target, duration, () => target.localScale.y, y => { Vector3 v = target.localScale; v.y = y; target.localScale = v; }, endValue);

        // Turns to the end euler angles by the shortest way on each axis.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 by = new Vector3(Mathf.DeltaAngle(from.x, endValue.x), Mathf.DeltaAngle(from.y, endValue.y), Mathf.DeltaAngle(from.z, endValue.z));
                return p => target.rotation = Quaternion.Euler(from + by * p);
            });
        }

        // Swings the local position towards punch and back, vibrato times, fading to the start; elasticity scales the back swings.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return p =>
                {
                    float s = Mathf.Sin(p * vibrato * Mathf.PI);
                    target.localPosition = Snap(from + punch * ((s < 0f ? s * elasticity : s) * (1f - p)), snapping);
                };
            }).SetEase(Ease.Linear);
        }

        // Shakes the local position by random offsets within strength, vibrato per second, fading out if asked; ends where it began.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition, offset = Vector3.zero;
                int shakes = Mathf.Max(1, Mathf.RoundToInt(vibrato * duration)), step = -1;
                return p =>
                {
                    if (p >= 1f) { target.localPosition = from; return; }
                    if ((int)(p * shakes) != step)
                    {
                        step = (int)(p * shakes);
                        // The randomness argument is never read here, so each shake takes a fresh
                        // offset anywhere inside the strength box, whereas DOTween uses randomness
                        // to set how much each shake's direction may vary.
                        offset = Vector3.Scale(strength, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)));
                    }
                    target.localPosition = Snap(from + offset * (fadeOut ? 1f - p : 1f), snapping);
                };
            }).SetEase(Ease.Linear);
        }

        // ---- renderers, UI, camera, audio ----
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Fade(target, duration, () => target.color, c => target.color = c, endValue);
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => Make(target, duration, () => target.color, c => target.color = c, endValue, Color.LerpUnclamped);
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Fade(target, duration, () => target.color, c => target.color = c, endValue);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => Make(target, duration, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue));

        // Writes the end text over the start text, one more character as the tween goes on.
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                string from = target.text ?? "";
                return p =>
                {
                    int n = Mathf.Clamp(Mathf.RoundToInt(endValue.Length * p), 0, endValue.Length);
                    target.text = endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : "");
                };
            });
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
            => Make(target, duration, () => target.orthographicSize, s => target.orthographicSize = s, endValue);
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => Make(target, duration, () => target.volume, v => target.volume = v, Mathf.Clamp01(endValue));
    }
}
