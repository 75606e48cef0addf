/*
 * Sets up two passive abilities on a gizmo, one for spawning thunder and one for a final
 * explosion. Both are initialised with the owner when the gizmo gets its owner, and SpawnThunder
 * and FinalExplosion trigger their main actions.
 */
using UnityEngine;

///<summary>
///电力发生器：工作特效（ElectricGeneratorEffectAnimEvent）的动画过程中持续产生雷电，最后一次性爆炸
///</summary>
public class ElectricGenerator : BasicGizmos
{
    [Header("电力发生器")]
    [Tooltip("产生雷电Pro的PAb")]
    public BasicPassiveAbility ThunderPAb;
    [Tooltip("产生最终爆炸Pro的PAb")]
    public BasicPassiveAbility FinalExplosionPAb;

    public override void InitGizOnGetRelatedObj(BasicAvatar owner)
    {
        base.InitGizOnGetRelatedObj(owner);
        // InitGizOnGetRelatedObj must run before SpawnThunder or FinalExplosion, because those
        // calls use the abilities set up here.
        ThunderPAb.InitByLocPrefab<BasicAvatar>(MyOwner);
        FinalExplosionPAb.InitByLocPrefab<BasicAvatar>(MyOwner);
    }

    public void SpawnThunder()
    {
        ThunderPAb.MainAction.ReadyToExeAction();
    }

    public void FinalExplosion()
    {
        FinalExplosionPAb.MainAction.ReadyToExeAction();
    }
}
