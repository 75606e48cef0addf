/*
 * Blows loose debris away by spawning a pooled physics effect at this action's position. The
 * effect is set up with the given range, center force and range adjustment.
 */
using UnityEngine;


using Projectile;


public class AbActBlowPieceGizFly : BasicAbAction
{
    #region 参数
    [Header ("将碎片型杂物吹飞 相关")]
    [Tooltip ("效果预制体")]
    public GameObject Pre_PhyCollider;
    [Tooltip ("效果作用距离")]
    public float EffectRange;
    [Tooltip ("中心区域吹飞力度")]
    public float ForceInCenter = 40f;
    [Tooltip ("范围补正")]
    public float RangeParam = 0.2f;
    #endregion

    #region 行为
    protected override void ExecuteAction()
    {
        base.ExecuteAction ();



        #region 获取并生成物理型效果实体物品
        Transform ProColliderTarn = EffectPool.Spawn (Pre_PhyCollider);
        ProColliderTarn.position = gameObject.transform.position;
        EffectCollider effectCollider = ProColliderTarn.GetComponent<EffectCollider>();
        // The range, center force and range adjustment come from the Inspector fields. The last
        // argument is always 0.5f.
        effectCollider.InitEffectCollider (EffectRange, ForceInCenter, RangeParam, 0.5f);
        #endregion
    }
    #endregion
}
