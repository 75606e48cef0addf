/*
 * Breakable explosive bucket. Before its one break it shows a warning area. On breaking it hides
 * the warning, shakes the main camera, and fires its first ability's launch action.
 */
using UnityEngine;

/// <summary>
/// 爆炸桶，破坏时发射炸弹
/// </summary>
public class ExplosiveBucket : BasicBreakableTrap
{
    [Tooltip("")]
    public GameObject WarningArea;

    protected override void WorkBeforeBrokenOnceCount()
    {
        WarningArea.gameObject.SetActive(true);
    }

    protected override void ActuBrokenOnceFunc()
    {
        WarningArea.gameObject.SetActive(false);
        Camera.main.GetComponent<CameraController>().DoCameraShake(Vector3.right, ShakeSpeed, ShakeDistance, ShakeNumber, transform.position);
        // ExecuteAllAction must run first so that SpawnedPro exists. That projectile is then drawn
        // two sorting orders above the bucket sprite.
        TrapAbilitiesList[0].ExecuteAllAction(); //执行发射action.
        (TrapAbilitiesList[0].TrapActions[0] as AbActTrapLaunchProjectile).SpawnedPro.MySpriteRenderer.sortingOrder = this.BaseSprite.sortingOrder + 2;
        base.ActuBrokenOnceFunc();
    }
}
