// Stands in for Unity's UnityEngine.Mathf.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        internal const float Rad2Deg = 180f / PI;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Tan(float f) => (float)Math.Tan(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        /// <summary>
        /// Math.Min gives NaN when either argument is NaN, while Unity's Mathf.Min returns a &lt; b
        /// ? a : b, so it gives b when only a is NaN; Max differs from Unity's a &gt; b ? a : b in
        /// the same way.
        /// </summary>
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Round(float f) => (float)Math.Round(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        /// <summary>
        /// These are internal here: Clamp, Clamp01, LerpUnclamped, MoveTowards, DeltaAngle and
        /// Rad2Deg are all public in Unity.
        /// </summary>
        internal static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        internal static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        internal static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => LerpUnclamped(a, b, Clamp01(t));
        internal static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
        // Moves towards target by at most maxDelta.
        internal static float MoveTowards(float current, float target, float maxDelta)
            => Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        // The signed shortest turn from one angle to another, in degrees (-180, 180].
        internal static float DeltaAngle(float current, float target)
        {
            float delta = (target - current) % 360f;
            if (delta > 180f) delta -= 360f;
            if (delta <= -180f) delta += 360f;
            return delta;
        }
    }
}
