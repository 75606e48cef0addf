// Stands in for UnityEngine.ScriptableObject: a data object made with CreateInstance (Awake/OnEnable run then).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> s_Live = new List<ScriptableObject>();

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)PlayerLoop.CreateInstance(type);
            so.Live();
            return so;
        }

        internal void Live()
        {
            s_Live.Add(this);
            PlayerLoop.CallMessage(this, "Awake");
            PlayerLoop.CallMessage(this, "OnEnable");
        }
    }
}
