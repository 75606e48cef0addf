// Replaces Behavior Designer's tasks (BehaviorDesigner.Runtime.Tasks): a small working replacement with the task base classes that src/ uses.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Failure, Success, Running }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TaskDescriptionAttribute : Attribute
    {
        public TaskDescriptionAttribute(string description) { }
    }

    // A node of a behavior tree: the tree that owns it calls these in turn as it runs.
    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;

        internal Task Copy() => (Task)MemberwiseClone();

        internal void Bind(Behavior owner)
        {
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
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }
}
