// Stands in for Unity's UnityEngine.TextAnchor (text and layout alignment).
namespace UnityEngine
{
    public enum TextAnchor { UpperRight = 2, MiddleCenter = 4, LowerCenter = 7 }
}
