/*
 * Loot box opened through the animator's "OpenBox" flag, with an optional lock effect taken from
 * the room's effect pool. The lock effect is then driven by the "Unlocking" and "Unlocked"
 * animator flags.
 */
using UnityEngine;

/// <summary>
/// 模拟宝箱
/// </summary>
public class FakeLootBox : BasicGizmos
{
    [Tooltip("全息锁特效 pre")]
    public GameObject LockEffectPre;
    [Tooltip("全息锁特效的位置")]
    public Transform LockEffectPos;
    protected EffectAnimObj MyLockEffect; 

    public void BeOpened()
    {
        GizAnimator.SetBool("OpenBox", true);
    }

    public void SpawnMyLockEffect()
    {
        // Without a prefab or anchor no effect is made, and the later lock setters return early.
        if (LockEffectPre == null || LockEffectPos == null) 
        {
            return;
        }

        MyLockEffect = RelativeDungRoom.EffectPool.Spawn(LockEffectPre).GetComponent<EffectAnimObj>();
        MyLockEffect.transform.position = LockEffectPos.position;
        // CoverTarget keeps the effect sorted over the box.
        MyLockEffect.SyncRenderSortWithAnObj(this, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
    }

    /// <summary>
    /// 设置锁特效的解锁（动作中）
    /// </summary>
    /// <param name="toggle"></param>
    public void SetLockEffectUnlocking(bool toggle)
    {
        if (MyLockEffect == null)
        {
            return;
        }

        MyLockEffect.MyAnimator.SetBool("Unlocking", toggle);
    }

    /// <summary>
    /// 设置锁特效在解锁后
    /// </summary>
    public void SetLockEffectUnlocked()
    {
        if (MyLockEffect == null)
        {
            return;
        }

        MyLockEffect.MyAnimator.SetBool("Unlocked", true);
    }

}
