// Stands in for Unity's UnityEngine.Events (UnityAction, UnityEvent): the listeners are kept and called for real.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call) { m_Calls.Add(call); }

        public void RemoveAllListeners() { m_Calls.Clear(); }

        // A copy, so that a listener may add or remove listeners while the event runs, as in Unity.
        protected Delegate[] GetCalls() { return m_Calls.ToArray(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (UnityAction call in GetCalls()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in GetCalls()) call(arg0); }
    }
}
