// The copy behind Object.Instantiate (a pool's Spawn, always at a given position and rotation): the GameObject with
// its children and components, their serialized fields copied, references into the original hierarchy re-pointed into the copy
// (an event's calls too, as Unity's persistent calls are).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        static readonly object Skip = new object();

        internal static Component Clone(Component original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original.gameObject;
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map, 0);
            copy.m_Transform.position = position;
            copy.m_Transform.rotation = rotation;
            Register(copy);
            if (copy.activeInHierarchy) PlayerLoop.Activate(copy);
            return (Component)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true, source.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            { tag = source.tag, layer = source.layer, m_ActiveSelf = source.m_ActiveSelf };
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component copy = c is Transform ? go.m_Transform : (Component)PlayerLoop.CreateInstance(c.GetType());
                if (!(c is Transform)) { copy.m_GameObject = go; go.m_Components.Add(copy); }
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
            }
            Transform s = source.m_Transform, t = go.m_Transform;
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
            foreach (Transform child in s.m_Children)
                if (!child.m_Destroyed) CloneTree(child.m_GameObject, map).m_Transform.Attach(t);
            return go;
        }

        static void Register(GameObject go)
        {
            PlayerLoop.RegisterGameObject(go);
            foreach (Transform child in go.m_Transform.m_Children) Register(child.m_GameObject);
        }

        // Copies the fields Unity serializes (public or [SerializeField]); the engine's own stand-in types copy all theirs.
        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type type = source.GetType(); type != null && type != typeof(Object) && type != typeof(Component)
                && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly && source is Object;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType);
                    if (!serialized && !engine) continue;
                    object value = serialized ? CloneValue(f.GetValue(source), map, depth) : f.GetValue(source);
                    if (value is Events.UnityEventBase calls) value = calls.Copy(target => map.TryGetValue(target, out object mapped) ? mapped : target);
                    if (value != Skip) f.SetValue(target, value);
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any value type passes this test, whereas Unity serializes a custom struct only when
            // it is marked [Serializable], so a field like that is copied here and would not be in
            // Unity.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
                || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null in the copy, whereas Unity's serializer gives a field of
                // a [Serializable] class a new default instance rather than null.
                case null: return null;
                case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CloneValue(item, map, depth));
                    return copy;
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            if (depth >= 10) return Skip;
            object result = PlayerLoop.CreateInstance(type);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }
}
