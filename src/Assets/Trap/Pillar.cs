/*
 * Breakable pillar with its own room-exit handling. SpecialAnimAction logs an error and then runs
 * the base behaviour. QuitRoomRenderSort does nothing.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 沾离子液的柱子，被打会炸出一块巨型碎块，可以用来炸别人
/// </summary>
public class Pillar : BasicBreakableTrap
{
    [Tooltip("崩塌的伤害区域判定发射物")]
    public GameObject EffectArea;

    //目前还没有开工
    public override void SpecialAnimAction()
    {
        Debug.LogError("未处理完毕");
        base.SpecialAnimAction();
    }

    /// <summary>
    /// 离开房间时陷阱的层级处理
    /// </summary>
    public override void QuitRoomRenderSort()
    {
    }

    /// <summary>
    /// 当陷阱碰撞体脱离房间的时候执行一次，不用保证后续执行一致性，但是要保证自适应销毁后不会报错
    /// 碰撞体不在房间里
    /// </summary>
    public override void EndLife()
    {
        // Calls the base class's room-exit sorting directly, because this class's own override of
        // it is empty.
        base.QuitRoomRenderSort();
    }
}
