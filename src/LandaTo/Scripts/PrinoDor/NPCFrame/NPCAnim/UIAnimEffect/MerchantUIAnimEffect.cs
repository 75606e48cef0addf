/*
 * Animation event that returns this effect's parent transform to the UI pool.
 */
using UnityEngine;

public class MerchantUIAnimEffect : MonoBehaviour
{
    public void RecycleSelf()
    {
        UIManager.UIMInstance.UIPool.Despawn(this.transform.parent );
    }
}
