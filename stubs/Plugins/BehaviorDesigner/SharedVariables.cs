// Replaces Behavior Designer's shared variables (BehaviorDesigner.Runtime): a small working replacement with the types that src/ uses.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    // A value that a tree and its tasks share by name.
    public abstract class SharedVariable
    {
        public string Name { get; set; }
        public abstract object GetValue();
        public abstract void SetValue(object value);
        internal SharedVariable Copy() => (SharedVariable)MemberwiseClone();
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        protected T mValue;
        public T Value { get => mValue; set => mValue = value; }
        public override object GetValue() => mValue;
        public override void SetValue(object value) => mValue = (T)value;
        public override string ToString() => mValue == null ? "null" : mValue.ToString();
    }

    public class SharedGameObjectList : SharedVariable<List<GameObject>> { }
}
