// Replaces Behavior Designer's shared variables (BehaviorDesigner.Runtime): a small working replacement with the types that src/ uses.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    // A value that a tree and its tasks share by name.
    public abstract class SharedVariable
    {
        public string Name { get; set; }
        internal abstract object GetValue();
        internal abstract void SetValue(object value);
        internal SharedVariable Copy() => (SharedVariable)MemberwiseClone();
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value { get; set; }
        internal override object GetValue() => Value;
        internal override void SetValue(object value) => Value = (T)value;
    }

    public class SharedGameObjectList : SharedVariable<List<GameObject>> { }

    public class SharedInt : SharedVariable<int> { }
}
