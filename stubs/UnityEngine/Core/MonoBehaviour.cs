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
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }
        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.Stop(this, c => c.m_Routine == routine);
        public void StopAllCoroutines() => CoroutineRunner.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Invoker.Add(this, methodName, time);
        public void CancelInvoke() => Invoker.Cancel(this, null);
    }
}
