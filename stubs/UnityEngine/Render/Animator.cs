// Stands in for Unity's Animator, AnimatorStateInfo and RuntimeAnimatorController: parameters held,
// the state is the one last played, else the default one, its time taken from Time.time; the controller's transitions
// are taken when the state is read or a parameter set; a state's clip events are sent to the animator's object as its
// time passes them, and a clip that keys the Animator's enabled off switches it off at its end (SendClipEvents, each frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // Stand-in data a controller asset would hold: the default state, and per state its tag and length in seconds.
        public string DefaultState = "";
        public readonly Dictionary<string, string> StateTags = new Dictionary<string, string>();
        public readonly Dictionary<string, float> StateLengths = new Dictionary<string, float>();
        // Per state, its clip's events: the time in seconds and the method called on the animator's object.
        public readonly Dictionary<string, List<(float time, string function)>> StateEvents = new Dictionary<string, List<(float, string)>>();
        // Transitions: from a state (any when empty) to another once its bool parameter is true, or, with none, once the
        // state's clip has played its length.
        public readonly List<(string from, string parameter, string to)> Transitions = new List<(string, string, string)>();
        // The states whose clip keys the Animator's enabled off at its end (its length, in StateLengths).
        public readonly List<string> DisabledAtEnd = new List<string>();
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal string m_Tag;

        public bool IsName(string name) => m_Name == name || "Base Layer." + m_Name == name;
        public bool IsTag(string tag) => m_Tag == tag;
        public float normalizedTime { get; internal set; }
    }

    public class Animator : Behaviour
    {
        // Runtime state: a copy made by Instantiate starts afresh, as in Unity.
        [System.NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        [System.NonSerialized] readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        [System.NonSerialized] string m_State;
        [System.NonSerialized] float m_StateStartTime, m_StateStartNormalized;
        [System.NonSerialized] float m_EventsSentUntil = -1f;
        [System.NonSerialized] bool m_WasPlaying;
        static readonly List<Animator> s_WithEvents = new List<Animator>();

        public float speed { get; set; } = 1f;
        RuntimeAnimatorController m_Controller;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                m_Controller = value;
                if (value != null && (value.StateEvents.Count > 0 || value.DisabledAtEnd.Count > 0) && !s_WithEvents.Contains(this)) s_WithEvents.Add(this);
            }
        }
        public bool isInitialized => runtimeAnimatorController != null;

        public void SetBool(string name, bool value) { m_Bools[name] = value; TakeTransitions(); }
        public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetTrigger(string name) { m_Bools[name] = true; TakeTransitions(); }
        public void ResetTrigger(string name) { m_Bools[name] = false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // A state played again without a time goes on from where it is, as in Unity.
            if (float.IsNegativeInfinity(normalizedTime))
                normalizedTime = stateName == m_State ? GetCurrentAnimatorStateInfo(0).normalizedTime : 0f;
            m_State = stateName;
            m_StateStartNormalized = normalizedTime;
            m_StateStartTime = Time.time;
            m_EventsSentUntil = -1f;
        }

        // Back to the default state with the parameters cleared.
        public void Rebind()
        {
            m_Bools.Clear();
            m_Floats.Clear();
            m_State = null;
            m_StateStartNormalized = 0f;
            m_StateStartTime = Time.time;
        }

        // Goes on through the transitions whose conditions hold, as the controller's state machine does.
        void TakeTransitions()
        {
            if (m_Controller == null) return;
            for (int step = 0; step < 8; step++)
            {
                string state = m_State ?? m_Controller.DefaultState;
                var t = m_Controller.Transitions.Find(x => (x.from == "" || x.from == state) && x.to != state && (x.parameter == ""
                    ? m_Controller.StateLengths.TryGetValue(state, out float length) && (Time.time - m_StateStartTime) * speed >= length
                    : GetBool(x.parameter)));
                if (t.to == null) return;
                float start = t.parameter == "" ? m_StateStartTime + m_Controller.StateLengths[state] / speed : Time.time;
                Play(t.to, 0, 0f);
                m_StateStartTime = start;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            TakeTransitions();
            string state = m_State ?? runtimeAnimatorController?.DefaultState ?? "";
            float length = 1f;
            string tag = "";
            if (runtimeAnimatorController != null)
            {
                runtimeAnimatorController.StateLengths.TryGetValue(state, out length);
                runtimeAnimatorController.StateTags.TryGetValue(state, out tag);
                if (length <= 0f) length = 1f;
            }
            return new AnimatorStateInfo
            {
                m_Name = state,
                m_Tag = tag ?? "",
                normalizedTime = m_StateStartNormalized + (Time.time - m_StateStartTime) * speed / length,
            };
        }

        // Played by the frame loop after Update: an animator that wakes starts its default state again, each event whose
        // time the state has passed since the last frame calls its method on the object's scripts, and a state whose clip
        // keys the Animator's enabled off switches it off once it has played its length.
        internal static void SendClipEvents()
        {
            s_WithEvents.RemoveAll(a => a.m_Destroyed);
            foreach (Animator a in s_WithEvents.ToArray())
            {
                bool playing = a.isActiveAndEnabled;
                if (playing && !a.m_WasPlaying) { a.m_State = null; a.m_StateStartNormalized = 0f; a.m_StateStartTime = Time.time; a.m_EventsSentUntil = -1f; }
                a.m_WasPlaying = playing;
                if (!playing) continue;
                string state = a.m_State ?? a.m_Controller.DefaultState;
                float now = (Time.time - a.m_StateStartTime) * a.speed;
                if (a.m_Controller.StateEvents.TryGetValue(state, out var events))
                    foreach (var (time, function) in events)
                        if (time > a.m_EventsSentUntil && time <= now)
                            foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>()) PlayerLoop.CallMessage(mb, function);
                a.m_EventsSentUntil = now;
                if (a.m_Controller.DisabledAtEnd.Contains(state) && a.m_Controller.StateLengths.TryGetValue(state, out float length) && now >= length)
                    a.enabled = false;
            }
        }
    }
}
