// The engine side of the Unity stand-in: the lists of live objects, the lifecycle messages (found by
// name through reflection, private and inherited ones too, as Unity finds them) and the frame phases
// that UnityHost.Step plays in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<GameObject> s_Destroys = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static int Stamp;   // grows at each phase of the frame; coroutines resume only in a later phase

        // ---- objects ----
        internal static object CreateInstance(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(type); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        internal static void RegisterGameObject(GameObject go)
        {
            go.m_IsAsset = false;
            SceneObjects.Add(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
        }

        // A prefab saved in the project: out of the scene, its behaviours never woken (Instantiate makes scene copies).
        internal static void MakeAsset(GameObject go)
        {
            go.m_IsAsset = true;
            SceneObjects.RemoveRef(go);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb) s_Behaviours.RemoveRef(mb);
            foreach (Transform child in go.m_Transform.m_Children) MakeAsset(child.m_GameObject);
        }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c.m_GameObject;
            if (go.m_IsAsset || !(c is MonoBehaviour mb)) return;
            s_Behaviours.Add(mb);
            if (go.activeInHierarchy) Wake(mb);
        }

        // ---- lifecycle ----
        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Running && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Enable(mb);
        }
        static void Enable(MonoBehaviour mb)
        {
            mb.m_Running = true;
            if (!mb.m_Started) s_PendingStart.Add(mb);
            CallMessage(mb, "OnEnable");
        }
        static void Disable(MonoBehaviour mb)
        {
            mb.m_Running = false;
            CallMessage(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_Running) Enable(mb);
            else if (!mb.m_Enabled && mb.m_Running) Disable(mb);
        }

        // Called after a change of activeSelf or of parent: wakes or disables the subtree that changed.
        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (go.m_IsAsset || go.m_Destroyed || go.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivate(go); else Activate(go);
        }
        // Both walk the subtree that changed; children inactive by themselves are not part of it.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Wake(mb);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Activate(child.m_GameObject);
        }
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (mb.m_Running) Disable(mb);
                    mb.StopAllCoroutines();
                }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
        }

        // ---- destroy ----
        internal static void QueueDestroy(GameObject go) => s_Destroys.Add(go);

        internal static void ProcessDestroys()
        {
            GameObject[] due = s_Destroys.ToArray();
            s_Destroys.Clear();
            foreach (GameObject go in due) DestroyNow(go);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.m_Destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            go.m_Transform.Attach(null);
        }
        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            SceneObjects.RemoveRef(go);
        }
        static void DestroyBehaviour(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
            mb.m_Destroyed = true;
            s_Behaviours.RemoveRef(mb);
        }

        // Destroys every object, for a scene load (keepDontDestroy) or a reset.
        internal static void DestroyScene(bool keepDontDestroy)
        {
            foreach (GameObject go in SceneObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !(keepDontDestroy && go.m_DontDestroyOnLoad))
                    DestroyNow(go);
        }

        internal static void Clear()
        {
            DestroyScene(false);
            SceneObjects.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_Destroys.Clear();
            CoroutineRunner.Clear();
            Invoker.Clear();
            Stamp = 0;
        }

        // ---- frame phases ----
        internal static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] list = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.m_Destroyed || !mb.m_Running || mb.m_Started) continue;
                    mb.m_Started = true;
                    if (CallMessage(mb, "Start", null, out object result) && result is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
        }

        internal static void RunMessage(string message)
        {
            Stamp++;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_Running || !mb.m_Started) continue;
                MethodInfo m = FindMethod(mb.GetType(), message, 0);
                if (m != null) Call(mb, m, null);
            }
        }

        internal static void ResumeCoroutines(ResumePoint point)
        {
            Stamp++;
            CoroutineRunner.Resume(point);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount);
            return s_Methods[key] = found;
        }

        internal static bool CallMessage(Object target, string name) => CallMessage(target, name, null, out _);
        // A SendMessage: the method with the value as its one parameter, or the one with none.
        internal static bool CallMessage(Object target, string name, object value) => CallMessage(target, name, value, out _);
        static bool CallMessage(Object target, string name, object value, out object result)
        {
            result = null;
            Type type = target.GetType();
            MethodInfo m = value == null ? FindMethod(type, name, 0) ?? FindMethod(type, name, 1) : FindMethod(type, name, 1) ?? FindMethod(type, name, 0);
            if (m == null) return false;
            Type p = m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
            if (p != null && value == null && p.IsValueType) value = Activator.CreateInstance(p);
            result = Call(target, m, m.GetParameters().Length == 0 ? null : new[] { value });
            return true;
        }

        // Removes by reference: a destroyed object equals every other destroyed one, as in Unity.
        internal static void RemoveRef<T>(this List<T> list, T item) where T : class
        {
            int i = list.FindIndex(x => ReferenceEquals(x, item));
            if (i >= 0) list.RemoveAt(i);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
