// Replaces DOTween (DG.Tweening): a small working replacement for the tween engine that src/ calls; tweens run on the stand-in frame loop.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // The hidden object whose Update advances every tween.
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Advance(Time.deltaTime);
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only four eases, unlike DOTween, whose Ease enum has many more (InOutSine,
    /// OutBack, Flash and others), so code using any other ease does not compile against it.
    /// </summary>
    public enum Ease { Linear, InSine, OutQuad, OutCubic }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration, m_Elapsed;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease = Ease.OutQuad;
        internal bool m_Playing = true, m_Active = true, m_Started, m_Backwards;
        internal TweenCallback m_OnComplete;

        internal abstract void Begin();
        internal abstract void Apply(float progress);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                default: return -t * (t - 2f);
            }
        }

        // Moves the tween on (or back) by dt seconds through its loops with their ease; completes and kills it at the end,
        // or stops at the start when it plays backwards.
        internal void Advance(float dt)
        {
            if (!m_Active || !m_Playing) return;
            if (m_Target is Object o && !o) { Kill(false); return; }
            if (!m_Started) { m_Started = true; Begin(); }
            float t = m_Elapsed = m_Backwards ? System.Math.Max(0f, m_Elapsed - dt) : m_Elapsed + dt;
            int loop = m_Duration > 0f ? (int)(t / m_Duration) : int.MaxValue;
            bool finished = (m_Loops >= 0 || m_Duration <= 0f) && loop >= System.Math.Max(m_Loops, 1);
            float local = finished ? 1f : (t - loop * m_Duration) / m_Duration;
            if (finished) loop = System.Math.Max(m_Loops, 1) - 1;
            float p = m_LoopType == LoopType.Yoyo && loop % 2 == 1 ? Evaluate(m_Ease, 1f - local) : Evaluate(m_Ease, local);
            Apply(p);
            if (m_Backwards && t <= 0f) m_Playing = false;
            if (!finished || m_Backwards) return;
            m_Active = false;
            DOTween.s_Tweens.Remove(this);
            m_OnComplete?.Invoke();
        }

        internal void Kill(bool complete)
        {
            if (!m_Active) return;
            if (complete)
            {
                if (!m_Started) { m_Started = true; Begin(); }
                Apply(m_LoopType == LoopType.Yoyo && m_Loops % 2 == 0 ? 0f : 1f);
            }
            m_Active = false;
            DOTween.s_Tweens.Remove(this);
            if (complete) m_OnComplete?.Invoke();
        }
    }

    // A tween from the value its getter reads when it starts to an end value.
    public class Tweener : Tween
    {
        readonly System.Func<System.Action<float>> m_Begin;
        System.Action<float> m_Apply;

        internal Tweener(object target, float duration, System.Func<System.Action<float>> begin)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
            DOTween.Add(this);
        }

        internal override void Begin() => m_Apply = m_Begin();
        internal override void Apply(float progress) => m_Apply(progress);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Driver;

        internal static void Add(Tween t)
        {
            if (!s_Driver)
            {
                s_Tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                s_Driver = go.AddComponent<DOTweenComponent>();
            }
            s_Tweens.Add(t);
        }

        internal static void Advance(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray()) t.Advance(dt);
        }

        /// <summary>
        /// Returns a plain Tweener in this stub, where DOTween returns a TweenerCore with float
        /// values and float options, a subclass of Tweener.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () =>
            {
                float from = getter();
                return p => setter(Mathf.LerpUnclamped(from, endValue, p));
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_Loops = loops;
            t.m_LoopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.m_Playing = false;
            return t;
        }
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null) t.m_Playing = true;
            return t;
        }
        public static void PlayBackwards(this Tween t)
        {
            if (t == null) return;
            t.m_Backwards = t.m_Playing = true;
        }
    }
}
