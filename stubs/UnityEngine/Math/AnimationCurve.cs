// Stands in for Unity's UnityEngine.AnimationCurve. Its keys are drawn in Unity's inspector, which is not here, and
// nothing in src/ or the tests sets any: a curve without keys evaluates to 0, as an empty curve does in Unity.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float time) => 0f;
    }
}
