// Stands in for UnityEngine.Transform: the parent/child hierarchy with local position, rotation and
// scale, and the world values computed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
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
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Vector3 TransformPoint(Vector3 position)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
                position = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position) + t.m_LocalPosition;
            return position;
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            if (m_Parent != null) position = m_Parent.InverseTransformPoint(position);
            return DivideScale(Quaternion.Inverse(m_LocalRotation) * (position - m_LocalPosition));
        }
        public Matrix4x4 worldToLocalMatrix => LocalToWorld().inverse;
        Matrix4x4 LocalToWorld()
        {
            Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
            return m_Parent == null ? local : m_Parent.LocalToWorld() * local;
        }
        Vector3 DivideScale(Vector3 v) => new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        // ---- hierarchy ----
        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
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
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            List<Transform> list = m_Parent.m_Children;
            list.RemoveRef(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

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
