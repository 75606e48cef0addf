using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace MetalMindStart
{
    // What a scene or prefab asset holds, made by the builders: objects, their components, and the inspector's fields.
    // Scene objects are made inactive and woken together by Open, as a scene load does once all is in place.
    public static class Inspector
    {
        static readonly List<GameObject> s_Made = new List<GameObject>();

        // A UI object (with its RectTransform) under the parent.
        public static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        // A component on a new object kept inactive: a prefab, or a part of a scene that wakes when the game opens it.
        public static T Inactive<T>(string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            return Add<T>(go);
        }

        // A root object of the scene being built, woken by Open.
        public static T Make<T>(string name) where T : Component
        {
            T c = Inactive<T>(name);
            s_Made.Add(c.gameObject);
            return c;
        }

        // The inspector's part for the whole scene being built: each script of its objects wired, but the fields skipped.
        public static void WireScene(params string[] skip)
        {
            foreach (GameObject go in s_Made)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Wire(mb, 6, skip);
        }

        public static void Open()
        {
            foreach (GameObject go in s_Made) go.SetActive(true);
            s_Made.Clear();
        }

        // A child part of the owner that carries a component (its fields filled), or only its transform.
        public static T Part<T>(Component owner, string name) where T : Component
        {
            GameObject go = Child(name, owner.transform);
            return typeof(T) == typeof(Transform) || typeof(T) == typeof(RectTransform) ? (T)(Component)go.transform : Wire(Add<T>(go));
        }

        // A component as the scene holds it: its serialized strings and lists are empty, never null; a button's script
        // comes with its Button and the event listener that takes the cursor's clicks to it (BasicSingleButton.InitButton
        // finds both when it wakes).
        public static T Add<T>(GameObject go) where T : Component => (T)Add(go, typeof(T));
        static Component Add(GameObject go, Type t)
        {
            if (typeof(BasicSingleButton).IsAssignableFrom(t))
            {
                if (!go.GetComponent<Button>()) go.AddComponent<Button>();
                if (!go.GetComponent<UIEventListener>()) go.AddComponent<UIEventListener>();
            }
            Component c = go.AddComponent(t);
            foreach (FieldInfo f in Serialized(c))
                if (f.GetValue(c) == null) f.SetValue(c, Empty(f.FieldType));
            return c;
        }

        static IEnumerable<FieldInfo> Serialized(Component c) => c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)));

        // An empty string, list or array, as Unity deserializes them; null for other types.
        static object Empty(Type t) =>
            t == typeof(string) ? "" :
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(t) :
            t.IsArray && t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;

        // The scene's pool of that name: one object at the scene's root, that every field of that name points at.
        static SpawnPool Pool(string name) =>
            UnityEngine.Object.FindObjectsOfType<SpawnPool>().FirstOrDefault(p => p.name == name) ?? new GameObject(name).AddComponent<SpawnPool>();

        // An effect prefab (its clip and sprite blank).
        public static GameObject Effect(string name) => Wire(Inactive<EffectAnimObj>(name)).gameObject;

        // Something that the player uses with E once he stands in its trigger: its box trigger and its key tip's sprite,
        // the inspector's fields filled (to the depth given, but the fields skipped).
        public static T Usable<T>(T obj, int depth = 6, params string[] skip) where T : InteractiveObj
        {
            obj.TriggerActType = InteractiveObj.TypeOfTriggerAct.ActiveTrigger;
            obj.MainTrigger = obj.gameObject.AddComponent<BoxCollider>();
            Wire(obj, depth, skip).InteractAreaSprite.AddComponent<SpriteCustomRender>();
            return obj;
        }

        // An NPC that the player talks to with E: its dialogue, if it has one, is the one of that name, on its own object.
        public static T NPC<T>(T npc, string dialogue = null) where T : BasicNPC
        {
            if (dialogue != null) (npc.MyDialogue = Add<VIDE_Assign>(npc.gameObject)).assignedDialogue = dialogue;
            return Usable(npc, 6, "MyDialogue");
        }

        // A radar with its search collider, looking for the layers of the mask within the radius (none given: the
        // game assigns them, as it does the player's).
        public static RadarDetecter Radar(RadarDetecter radar, int mask = 0, float radius = 0f)
        {
            (radar.TargetObjLayerMask, radar.SearchRadius) = (mask, radius);
            radar.SearchCollider = radar.gameObject.AddComponent<SphereCollider>();
            return radar;
        }

        // A sound effect or music prefab, as the sound fields hold (an asset: the managers that live across scenes hold sounds).
        public static GameObject Sound() => Audio<SoundEffectObj>();
        static GameObject Audio<T>() where T : BasicAudioObj
        {
            var se = Inactive<T>(typeof(T).Name);
            Wire(se).MyAS = se.gameObject.AddComponent<AudioSource>();
            se.MyAS.clip = new AudioClip { length = 0.5f };
            Resources.RegisterHeld(se.gameObject);
            return se.gameObject;
        }

        // As the inspector holds them: strings and lists are empty, never null; each empty reference gets an object of
        // its own (the game's own parts filled in turn, to the depth given), a manager the scene holds once is the one
        // already made. World objects (BasicObj: gear, avatars, gizmos) come from the pools while playing: they are left
        // empty unless the builder places them; so are fields hidden in the inspector, set by the scripts themselves.
        public static T Wire<T>(T c, int depth = 6, params string[] skip) where T : Component
        {
            foreach (FieldInfo f in Serialized(c).Where(f => !skip.Contains(f.Name)))
            {
                Type t = f.FieldType;
                object value = f.GetValue(c);
                if (value is UnityEngine.Object o ? o : value != null) continue;
                if (Empty(t) != null) { f.SetValue(c, Empty(t)); continue; }
                if (f.IsDefined(typeof(HideInInspector)) || t.IsAbstract || typeof(BasicObj).IsAssignableFrom(t)) continue;
                FieldInfo single = t.GetFields(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(s => s.FieldType == t);
                bool game = t.Assembly == typeof(MetalMindGameManager).Assembly;
                if (single != null) f.SetValue(c, UnityEngine.Object.FindObjectOfType(t, true));
                else if (t == typeof(SpawnPool)) f.SetValue(c, Pool(f.Name));
                else if (t == typeof(GameObject) && f.Name.StartsWith("BGM_")) f.SetValue(c, Audio<MusicObj>());
                else if (t == typeof(GameObject) && (f.Name.StartsWith("SE_") || f.Name.EndsWith("SEPre") || f.Name.Contains("SFX"))) f.SetValue(c, Sound());
                else if (t == typeof(GameObject)) f.SetValue(c, Child(f.Name, c.transform));
                else if (t == typeof(Transform) || t == typeof(RectTransform)) f.SetValue(c, Child(f.Name, c.transform).transform);
                else if (typeof(Component).IsAssignableFrom(t) && (!game || depth > 0))
                {
                    Component part = Add(Child(f.Name, c.transform), t);
                    if (game) Wire(part, depth - 1);
                    f.SetValue(c, part);
                }
            }
            return c;
        }
    }
}
