// Stands in for UnityEngine.Transform: the parent/child hierarchy with local position, rotation and
// scale, and the world values computed through the parents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // src/ rotates only about an object's own axes.
    public enum Space { Self = 1 }

    public class Transform : Component
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        [NonSerialized] internal Vector3 m_LocalPosition;
        [NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = Quaternion.Normalize(value); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        internal Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        internal Vector3 TransformPoint(Vector3 position)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                position = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position) + t.m_LocalPosition;
            return position;
        }
        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            if (m_Parent != null) position = m_Parent.InverseTransformPoint(position);
            return ToLocal(position, m_LocalPosition, m_LocalRotation, m_LocalScale);
        }
        // A point in the parent's space, seen from a child at this local pose.
        internal static Vector3 ToLocal(Vector3 point, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // The local poses from this transform up to its root, as they are now.
        public Matrix4x4 worldToLocalMatrix
        {
            get
            {
                var poses = new List<(Vector3, Quaternion, Vector3)>();
                for (Transform t = this; t != null; t = t.m_Parent) poses.Add((t.m_LocalPosition, t.m_LocalRotation, t.m_LocalScale));
                return new Matrix4x4(poses.ToArray());
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
        public void Rotate(Vector3 eulers) => localRotation = m_LocalRotation * Quaternion.Euler(eulers);
        public void Rotate(Vector3 eulers, Space relativeTo) => Rotate(eulers);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        internal Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub; Unity
        /// throws a UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => m_Children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == (object)m_Parent) return;
            for (Transform t = parent; t != null; t = t.m_Parent) if (t == (object)this) return;
            bool was = m_GameObject.activeInHierarchy;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            Attach(parent);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                m_LocalScale = m_Parent == null ? scale : m_Parent.InverseScale(scale);
            }
            PlayerLoop.ActivityChanged(m_GameObject, was);
        }
        Vector3 InverseScale(Vector3 s)
        {
            Vector3 l = lossyScale;
            return new Vector3(Div(s.x, l.x), Div(s.y, l.y), Div(s.z, l.z));
        }
        // Moves this transform under another without any message.
        internal void Attach(Transform parent)
        {
            m_Parent?.m_Children.RemoveRef(this);
            m_Parent = parent;
            m_Parent?.m_Children.Add(this);
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        /// <summary>
        /// A transform without a parent always gives 0 in this stub; in Unity, root objects have
        /// their own order among the scene's roots.
        /// </summary>
        internal int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // Setting the index on a transform without a parent does nothing in this stub; Unity
            // reorders it among the scene's root objects.
            if (m_Parent == null) return;
            List<Transform> list = m_Parent.m_Children;
            list.RemoveRef(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        // AddComponent<RectTransform>() turns the Transform into a RectTransform, keeping its place.
        internal RectTransform ReplaceWithRect()
        {
            var r = new RectTransform { m_GameObject = m_GameObject, m_LocalPosition = m_LocalPosition, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale };
            if (m_Parent != null) { int i = GetSiblingIndex(); m_Parent.m_Children[i] = r; r.m_Parent = m_Parent; }
            foreach (Transform c in m_Children) { c.m_Parent = r; r.m_Children.Add(c); }
            List<Component> comps = m_GameObject.m_Components;
            comps[comps.IndexOf(this)] = r;
            m_GameObject.m_Transform = r;
            m_Destroyed = true;
            return r;
        }
    }
}
