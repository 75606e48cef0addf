// Stands in for UnityEngine.Object: the base of every engine object, with Unity's null rules
// (a destroyed object equals null and is false), DontDestroyOnLoad and the Find helpers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value ?? "";

        public override int GetHashCode() => base.GetHashCode();
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_Destroyed;
        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.m_Destroyed;
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        // ---- Instantiate and Destroy: only the pools call them ----
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
            => (T)ObjectCloner.Clone(original, position, rotation);

        // Destroyed at the end of the frame.
        internal static void Destroy(GameObject obj)
        {
            if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            // A child object marks its root here, so the whole hierarchy survives, whereas Unity
            // applies DontDestroyOnLoad only to root objects and warns when given a child.
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindAll(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T), false).Cast<T>().ToArray();

        static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in PlayerLoop.SceneObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
