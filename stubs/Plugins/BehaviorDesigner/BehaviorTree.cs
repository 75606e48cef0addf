// Replaces Behavior Designer's Behavior/BehaviorTree component (BehaviorDesigner.Runtime): a small working replacement.
// The graph is authored in Unity's editor, not here: the tree runs RootTasks in order as a Sequence, filled by the start or a test.
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class Behavior : MonoBehaviour
    {
        public List<Task> RootTasks = new List<Task>();

        public bool PauseWhenDisabled { get; set; }
        public bool RestartWhenComplete { get; set; }

        Dictionary<string, SharedVariable> m_Variables = new Dictionary<string, SharedVariable>();
        [NonSerialized] bool m_Loaded, m_Executing, m_Paused, m_TaskStarted;
        [NonSerialized] int m_Index;

        Behavior m_Source;  // whose tasks and variables these are: another behavior when Instantiate copied them from it

        protected Behavior() { m_Source = this; }

        // A copy made by Instantiate gets its own tasks and variables, as Unity's serialization gives it.
        void Awake()
        {
            if (m_Source == this) return;
            m_Source = this;
            RootTasks = RootTasks.ConvertAll(t => t.Copy());
            var variables = new Dictionary<string, SharedVariable>();
            foreach (KeyValuePair<string, SharedVariable> kv in m_Variables) variables[kv.Key] = kv.Value.Copy();
            m_Variables = variables;
        }

        public SharedVariable GetVariable(string name) => name != null && m_Variables.TryGetValue(name, out SharedVariable v) ? v : null;

        public void SetVariable(string name, SharedVariable item)
        {
            item.Name = name;
            m_Variables[name] = item;
        }

        public void SetVariableValue(string name, object value)
        {
            SharedVariable v = GetVariable(name);
            if (v == null) Debug.LogError(this.name + " has no variable " + name);
            else v.SetValue(value is SharedVariable s ? s.GetValue() : value);
        }

        // Starts the tree (or resumes it when paused); the first time, binds its tasks and wakes them.
        public void EnableBehavior()
        {
            if (m_Paused)
            {
                m_Paused = false;
                foreach (Task t in RootTasks) t.OnPause(false);
                return;
            }
            if (m_Executing) return;
            if (!m_Loaded)
            {
                m_Loaded = true;
                foreach (Task t in RootTasks) BindTask(t);
                foreach (Task t in RootTasks) t.OnAwake();
            }
            m_Executing = true;
            m_Index = 0;
            m_TaskStarted = false;
        }

        // The task's shared fields named after a variable of this tree take that variable; empty ones get a new value.
        void BindTask(Task task)
        {
            task.Bind(this);
            for (Type type = task.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(SharedVariable).IsAssignableFrom(f.FieldType)) continue;
                    var own = (SharedVariable)f.GetValue(task);
                    SharedVariable shared = GetVariable(own?.Name);
                    if (shared != null && f.FieldType.IsInstanceOfType(shared)) f.SetValue(task, shared);
                    else if (own == null && !f.FieldType.IsAbstract) f.SetValue(task, Activator.CreateInstance(f.FieldType));
                }
        }

        public void DisableBehavior() => DisableBehavior(false);

        // Pauses the tree, or stops it: the running task ends and every task hears that the behavior completed.
        public void DisableBehavior(bool pause)
        {
            if (!m_Executing) return;
            if (pause)
            {
                if (m_Paused) return;
                m_Paused = true;
                foreach (Task t in RootTasks) t.OnPause(true);
                return;
            }
            Stop();
        }

        void Stop()
        {
            if (m_TaskStarted) RootTasks[m_Index].OnEnd();
            m_Executing = m_Paused = m_TaskStarted = false;
            m_Index = 0;
            foreach (Task t in RootTasks) t.OnBehaviorComplete();
        }

        // A tree starts when it is enabled (no caller turns that off).
        void Start() => EnableBehavior();

        void OnEnable()
        {
            if (m_Paused || m_Loaded) EnableBehavior();
        }

        void OnDisable() => DisableBehavior(PauseWhenDisabled);

        // One tick: runs the tasks in order until one is Running; a Failure or the last Success completes the tree.
        void Update()
        {
            while (m_Executing && !m_Paused && RootTasks.Count > 0)
            {
                Task task = RootTasks[m_Index];
                if (!m_TaskStarted) { m_TaskStarted = true; task.OnStart(); }
                TaskStatus status = task.OnUpdate();
                if (status == TaskStatus.Running || !m_TaskStarted) return;
                m_TaskStarted = false;
                task.OnEnd();
                if (status == TaskStatus.Success && ++m_Index < RootTasks.Count) continue;
                bool restart = RestartWhenComplete;
                Stop();
                if (restart) EnableBehavior();
                return;
            }
        }
    }

    public class BehaviorTree : Behavior { }
}
