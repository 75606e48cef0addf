// Stands in for UnityEngine.MonoBehaviour: coroutines, and Invoke by method name. The lifecycle messages
// (Awake, OnEnable, Start, Update, ...) are found by name and called by PlayerLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            // An inactive object runs no coroutine: the call is logged as an error and nothing starts.
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError(name + ": StartCoroutine on an inactive object");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }
        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.Stop(this, c => c.m_Routine == routine);
        public void StopAllCoroutines() => CoroutineRunner.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time);
        /// <summary>
        /// Internal here, unlike Unity's public CancelInvoke; it drops every pending Invoke of this
        /// behaviour.
        /// </summary>
        internal void CancelInvoke() => Invoker.Cancel(this);
    }
}
