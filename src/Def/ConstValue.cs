/*
 * Shared read-only color, rotation and scale values, built once when the class is first used.
 */
using UnityEngine;

namespace Defination
{
    public class ConstValue
    {
        /// <summary>
        /// White with alpha 0, so it is fully transparent.
        /// </summary>
        public static readonly Color Color_InvisibleWhite = new Color(1 ,1,1,0);
        public static readonly Color Color_VisibleWhite = new Color(1, 1, 1, 1);

        /// <summary>
        /// Euler angles of zero give the identity rotation.
        /// </summary>
        public static readonly Quaternion ZeronQuaternion = Quaternion.Euler(0,0,0);

        public static readonly Vector3 ZZPO = new Vector3(0.01f,0.01f,0.01f);
    }
}
