using UnityEngine;

namespace Projectile
{
    /// <summary>
    /// 发射物的尾迹物体（挂在尾迹预制体上）
    /// </summary>
    public class ProTrailObj : MonoBehaviour
    {
    }
}
