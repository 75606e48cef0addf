// Stands in for Unity's UnityEngine.Events (UnityAction, UnityEvent): the listeners are kept and called for real.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Calls = new List<Delegate>();

        public void RemoveAllListeners() => m_Calls.Clear();

        // A copy for an object's copy: each call goes to the object that the remap gives for its target.
        internal UnityEventBase Copy(Func<object, object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.m_Calls = new List<Delegate>();
            foreach (Delegate call in m_Calls)
                copy.m_Calls.Add(call.Target == null ? call : Delegate.CreateDelegate(call.GetType(), remap(call.Target), call.Method));
            return copy;
        }
    }

    // Invoke calls a copy of the listeners, so that one may add or remove listeners while the event runs.
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        internal void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        internal void Invoke(T0 arg0) { foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0); }
    }
}
