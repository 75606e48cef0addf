// Replaces Behavior Designer's tasks (BehaviorDesigner.Runtime.Tasks): a small working replacement with the task base classes that src/ uses.
using System;
using System.Collections;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category) { Category = category; }
        public string Category { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description) { Description = description; }
        public string Description { get; }
    }

    // A node of a behavior tree: the tree that owns it calls these in turn as it runs.
    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;

        public Behavior Owner { get; set; }

        internal Task Copy() => (Task)MemberwiseClone();

        internal void Bind(Behavior owner)
        {
            Owner = owner;
            gameObject = owner.gameObject;
            transform = owner.transform;
        }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }
        public virtual void OnPause(bool paused) { }
        public virtual void OnBehaviorComplete() { }
        public virtual void OnReset() { }

        protected T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        protected Coroutine StartCoroutine(IEnumerator routine) => Owner.StartCoroutine(routine);
        protected void StopCoroutine(IEnumerator routine) => Owner.StopCoroutine(routine);
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }
}
