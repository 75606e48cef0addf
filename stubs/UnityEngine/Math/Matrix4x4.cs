// Stands in for Unity's UnityEngine.Matrix4x4 as src/ uses it: a transform's worldToLocalMatrix, applied to a point
// with MultiplyPoint. It keeps the local poses of the transform and its parents as they were when it was taken.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        readonly (Vector3 position, Quaternion rotation, Vector3 scale)[] m_Poses;   // the transform first, its root last

        internal Matrix4x4((Vector3, Quaternion, Vector3)[] poses) { m_Poses = poses; }

        public Vector3 MultiplyPoint(Vector3 point)
        {
            for (int i = m_Poses.Length - 1; i >= 0; i--)
                point = Transform.ToLocal(point, m_Poses[i].position, m_Poses[i].rotation, m_Poses[i].scale);
            return point;
        }
    }
}
