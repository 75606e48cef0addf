using UnityEngine;

/// <summary>
/// 摄像机跟随功能实现
/// </summary>
public class CameraFollowCtrl : MonoBehaviour
{
    [Tooltip("")] public CameraController MyCamController;
    [HideInInspector]
    public Transform FollowTrans;
    Vector3 velocity = Vector3.zero;


    public float SmoothTime = 0.2f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void LateUpdate()
    {
        
    }


    /// <summary>
    /// Runs only while the game is Ongoing. Shares CameraController's follow lock. velocity must
    /// persist across calls.
    /// </summary>
    public void CameraFollow(Transform target) {
        if (target == null) {
            return;
        }
        if (MyCamController.CanFollowPlayer == false) {
            return;
        }        
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) {
            return;
        }
        transform.position = Vector3.SmoothDamp(transform.position, target.position, ref velocity, SmoothTime);
    }

    
}
