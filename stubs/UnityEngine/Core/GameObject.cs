// Stands in for UnityEngine.GameObject: holds components, activity, tag and layer; runs the lifecycle
// messages of its MonoBehaviours through PlayerLoop when it is activated or deactivated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal bool m_IsAsset;          // a loaded "prefab": not in the scene, never runs messages
        string m_Tag = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }

        internal GameObject(string name, bool asset, params Type[] components)
        {
            this.name = name;
            m_IsAsset = asset;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) PlayerLoop.RegisterGameObject(this);
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and reports an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, and only null becomes "Untagged", whereas Unity
        /// throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_IsAsset || m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            PlayerLoop.ActivityChanged(this, was);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return null;
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform r) return r;
                return m_Transform.ReplaceWithRect();
            }
            var c = (Component)PlayerLoop.CreateInstance(componentType);
            c.m_GameObject = this;
            m_Components.Add(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => Collect<T>(false, false).FirstOrDefault();
        internal Component GetComponent(Type type) => m_Components.Find(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Collect<T>(false, false).ToArray();

        internal T GetComponentInChildren<T>(bool includeInactive) => Collect<T>(true, includeInactive).FirstOrDefault();
        internal T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(true, includeInactive).ToArray();

        internal T GetComponentInParent<T>(bool includeInactive) => CollectParents<T>(includeInactive).FirstOrDefault();

        // Components of this object (and, when deep, of its children depth first), as Unity lists them.
        IEnumerable<T> Collect<T>(bool deep, bool includeInactive)
        {
            if (deep && !includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in m_Components.ToArray())
                if (!c.m_Destroyed && c is T t) yield return t;
            if (!deep) yield break;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (T t in child.m_GameObject.Collect<T>(true, includeInactive)) yield return t;
        }
        IEnumerable<T> CollectParents<T>(bool includeInactive)
        {
            for (Transform p = m_Transform; p != null; p = p.m_Parent)
                if (includeInactive || p.m_GameObject.activeInHierarchy)
                    foreach (T t in p.m_GameObject.Collect<T>(false, true)) yield return t;
        }

        // Calls the method on every MonoBehaviour of this object and its active children that has it; every caller
        // passes DontRequireReceiver, so one without it is skipped.
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (MonoBehaviour mb in Collect<MonoBehaviour>(true, false))
                PlayerLoop.CallMessage(mb, methodName, parameter);
        }
    }
}
