// Stands in for the inspector and serialization attributes that src/ uses. They only mark fields;
// SerializeField also decides what Instantiate copies (see ObjectCloner).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class InspectorNameAttribute : PropertyAttribute { public InspectorNameAttribute(string displayName) { } }
    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.Serialization
{
    // src/ only names this namespace (using UnityEngine.Serialization).
    internal class FormerlySerializedAsAttribute : Attribute { }
}

namespace UnityEngine.Assertions
{
    // src/ only names this namespace (using UnityEngine.Assertions); it calls none of Assert's checks.
    internal static class Assert { }
}
