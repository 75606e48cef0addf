// Stands in for Unity's coroutine types (Coroutine, WaitForSeconds, WaitForFixedUpdate) and runs coroutines and
// Invoke calls at the points of the frame where Unity resumes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, where Coroutine, WaitForSeconds and WaitForFixedUpdate derive from
    /// YieldInstruction, these classes have no base class but object.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;          // what the coroutine waits on
        internal int m_WaitFrame;        // frame in which it yielded
        internal int m_WaitStamp;        // PlayerLoop stamp at which it yielded
        internal double m_WaitUntilTime;
        internal bool m_Done;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate { }

    // Nothing in src/ waits for the end of the frame: at that point no coroutine is resumed.
    internal enum ResumePoint { Update, FixedUpdate, EndOfFrame }

    // Runs the coroutines of every MonoBehaviour.
    internal static class CoroutineRunner
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Clear() { foreach (Coroutine c in s_Running) c.m_Done = true; s_Running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Running.ToArray())
                if (c.m_Owner == (object)owner && !c.m_Done && match(c)) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Running.Remove(c);
            foreach (Coroutine waiter in c.m_Waiters.ToArray())
                if (!waiter.m_Done && waiter.m_Wait == c) Advance(waiter);
            c.m_Waiters.Clear();
        }

        // Resumes every coroutine that waits on this point of the frame and whose wait is over.
        internal static void Resume(ResumePoint point)
        {
            int stamp = PlayerLoop.Stamp;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed) { Finish(c); continue; }
                if (c.m_WaitStamp >= stamp || !Ready(c, point)) continue;
                Advance(c);
            }
        }

        static bool Ready(Coroutine c, ResumePoint point)
        {
            switch (c.m_Wait)
            {
                case WaitForFixedUpdate _: return point == ResumePoint.FixedUpdate;
                case Coroutine _: return false;   // resumed when that coroutine finishes
            }
            if (point != ResumePoint.Update || c.m_WaitFrame >= Time.frameCount) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= c.m_WaitUntilTime - 1e-5;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.m_Done) return;   // stopped from inside
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                c.m_WaitStamp = PlayerLoop.Stamp;
                if (y is WaitForSeconds w) c.m_WaitUntilTime = Time.s_Time + w.m_Seconds;
                if (y is Coroutine other)
                {
                    if (other.m_Done) continue;
                    other.m_Waiters.Add(c);
                }
                return;
            }
        }
    }

    // Runs Invoke calls on scaled time.
    internal static class Invoker
    {
        sealed class Call { public MonoBehaviour Owner; public string Method; public double Due; }
        static readonly List<Call> s_Calls = new List<Call>();

        internal static void Clear() => s_Calls.Clear();
        internal static void Add(MonoBehaviour owner, string method, float time)
            => s_Calls.Add(new Call { Owner = owner, Method = method, Due = Time.s_Time + time });
        internal static void Cancel(MonoBehaviour owner) => s_Calls.RemoveAll(c => c.Owner == (object)owner);

        internal static void Run()
        {
            foreach (Call c in s_Calls.ToArray())
            {
                if (!s_Calls.Contains(c) || Time.s_Time < c.Due - 1e-5) continue;
                if (c.Owner.m_Destroyed) { s_Calls.Remove(c); continue; }
                s_Calls.Remove(c);
                MethodInfo m = PlayerLoop.FindMethod(c.Owner.GetType(), c.Method, 0);
                if (m == null) Debug.LogError("Invoke: " + c.Owner.GetType().Name + " has no method " + c.Method + "()");
                else PlayerLoop.Call(c.Owner, m, null);
            }
        }
    }
}
