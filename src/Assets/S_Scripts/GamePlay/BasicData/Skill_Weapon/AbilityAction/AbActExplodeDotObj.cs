/*
 * Detonates explosion effects on enemies. RangeExplode finds them with a radar search around the
 * owner, and ProHitted uses the avatar just attacked. AbActionState prevents overlapping runs:
 * ExecuteAction sets it to Running, and the condition check refuses unless it is ReadyOrFinished.
 * It returns to ReadyOrFinished when a search comes back empty or a spawned ExpDotObjEffect raises
 * AfterExplosionEvent. For RangeExplode, InitAbActionProperty must run first so the radar is
 * configured and routes its results to GetSearchResult, which spawns and attaches one effect per
 * target.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbActExplodeDotObj : BasicAbAction
{
    public TypeOfExplode ExplodeType;

    [Header("引爆周围处于Dot状态的敌人")]
    [Tooltip("搜敌的特效")]
    public GameObject TriggerEffectPre;
    [Tooltip("爆炸特效")]
    public GameObject ExplosionEffectPre;
    [Tooltip("搜敌组件 ")]
    public RadarDetecter MyRadar;
    [Tooltip("新指定的搜索目标层级")]
    public LayerMask AssignedLayerMask;
    [Tooltip("新指定的搜索半径")]
    public float AssignedRadius;
    [Tooltip("最多搜索结果个数")]
    public int MaxNumOfResult = 10;
    [Tooltip("重新指定的额外规则")]
    public RadarDetecter.ExtraRuleOfSearch ExtraRule;

    protected bool IsRadarRunning;

    /// <summary>
    /// Filled by GetSearchResult through GetComponent&lt;Enemy&gt; on each radar result object.
    /// </summary>
    public List<Enemy> TargetObjList = new List<Enemy>();
    [HideInInspector]
    public List<float> TargetDisList = new List<float>();


    [Tooltip("击退速度")]
    public float HitBackV;
    [Tooltip("击退时长")]
    public float HitBackT;


    protected ExpDotObjEffect SpawnedExpEffect;

    public enum TypeOfExplode
    {
        RangeExplode,
        ProHitted
    }

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();

        switch (ExplodeType)
        {
            case TypeOfExplode.RangeExplode:
                MyRadar.AssignSearchData(AssignedLayerMask, AssignedRadius, MaxNumOfResult);
                MyRadar.ExtraSearchRule = ExtraRule;
                MyRadar.ClearMyEvent();
                // The radar's existing handlers are cleared before GetSearchResult is added;
                // ProHitted leaves the radar untouched.
                MyRadar.UpdateTargetEvent += GetSearchResult;
                break;
        }
    }


    protected override bool CheckSpecificExtraCond()
    {
        bool flag = true;
        if (TriggerEffectPre == null && ExplodeType == TypeOfExplode.RangeExplode)
        {
            flag = false;
        }
        if (ExplosionEffectPre == null)
        {
            flag = false;
        }
        // Blocks a new run while a previous explosion is still Running.
        if (AbActionState != StateOfAbAction.ReadyOrFinished)
        {
            flag = false;
        }
        if (ExplodeType == TypeOfExplode.ProHitted && AvaOwnerAtked == null)
        {
            flag = false;
        }
        return flag;
    }

    protected override void ExecuteAction()
    {
        // Marked Running before the search or explosion starts, so new triggers are rejected until
        // an explosion or an empty search resets the state.
        AbActionState = StateOfAbAction.Running;
        switch (ExplodeType)
        {
            case TypeOfExplode.RangeExplode:
                SpawnEffectAttachtoAvaPos(TriggerEffectPre, MyAvaOwner, 1, TypeOfEffectRenderSort.AtBottom);
                MyRadar.StartSearchingTarget();
                break;
            case TypeOfExplode.ProHitted:
                DirectExplode();
                break;
        }

    }


    protected virtual void DirectExplode()
    {
        SpawnEffectAttachtoAvaPos(ExplosionEffectPre, AvaOwnerAtked, 1, TypeOfEffectRenderSort.CoverOwner);
        // The explosion prefab needs an ExpDotObjEffect component; the effect is then moved onto
        // the attacked avatar's position.
        SpawnedExpEffect = m_SpawnedEffectObj.GetComponent<ExpDotObjEffect>();
        SpawnedExpEffect.ReadyForDotExplosion(AvaOwnerAtked as Enemy, this);
        SpawnedExpEffect.AfterExplosionEvent += AfterExplosion;
        AvaOwnerAtked.GetEffectObjAttachToSelf(SpawnedExpEffect);
        //调整生成坐标
        SpawnedExpEffect.transform.position = AvaOwnerAtked.transform.position;
    }


    protected virtual void GetSearchResult(List<GameObject> targetObjList, List<float> disList)
    {
        //统一数据格式
        TargetObjList.Clear();
        for (int i = 0; i < targetObjList.Count; i++)
        {
            TargetObjList.Add(targetObjList[i].GetComponent<Enemy>());
        }
        // Holds a reference to the list the radar passed in, not a copy.
        TargetDisList = disList;
        if (TargetObjList.Count > 0)
        {
            for (int i = 0; i < TargetObjList.Count; i++)
            {
                SpawnEffectAttachtoAvaPos(ExplosionEffectPre, TargetObjList[i], 1, TypeOfEffectRenderSort.CoverOwner);
                SpawnedExpEffect = m_SpawnedEffectObj.GetComponent<ExpDotObjEffect>();
                SpawnedExpEffect.ReadyForDotExplosion(TargetObjList[i], this);
                SpawnedExpEffect.AfterExplosionEvent += AfterExplosion;
                TargetObjList[i].GetEffectObjAttachToSelf(SpawnedExpEffect);
                //调整生成坐标
                SpawnedExpEffect.transform.position = TargetObjList[i].transform.position;
            }
        }
        else
        {
            // With no targets, no AfterExplosionEvent will arrive, so the state is reset here.
            AbActionState = StateOfAbAction.ReadyOrFinished;
        }
    }


    protected void AfterExplosion()
    {
        // The event from any one subscribed effect returns the action to ReadyOrFinished, even
        // when several targets were exploded.
        AbActionState = StateOfAbAction.ReadyOrFinished;
    }






}
