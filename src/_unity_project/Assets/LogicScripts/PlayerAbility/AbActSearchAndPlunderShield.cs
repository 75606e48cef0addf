/*
 * Spawns a pooled radar under SearchPos that repeatedly finds avatars within a radius. Each time
 * the radar refreshes its target list, every found avatar takes shield-only damage, and the linked
 * AbActPlunderShieldGiz is fired at that avatar with a heal amount scaled from the plundered
 * value. In UntilTimeUp mode a timer ends the search after KeepTime; otherwise only FailureAction
 * or SuspendAction ends it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Projectile;
public class AbActSearchAndPlunderShield : BasicAbAction
{
    //掠夺装甲片数值类型
    public enum TypeOfPlunderValue
    {
        ByFixValue,ByMaxShieldRate,
    }
    //动作的工作类型
    public enum TypeOfWork
    {
        UntilTimeUp,
        UntilStopByOutside,
    }
    [Header("搜寻目标后 掠夺装甲片")]
    [Tooltip("选择跟踪目标的radar")]
    public GameObject TrackRadarPre;
    protected RadarDetecter SpawnedTrackRadar;
    [Tooltip("搜寻点位")]
    public Transform SearchPos;
    [Tooltip("搜寻层级")]
    public LayerMask SearchLayerM;
    [Tooltip("搜寻半径")]
    public float SearchRadius = 10f;
    [Tooltip("最大搜寻个数")]
    public int MaxSearchNum = 5;
    [Tooltip("搜索的额外规则")]
    public RadarDetecter.ExtraRuleOfSearch ExtraSearchRule;
    public TypeOfWork WorkType;
    [Tooltip("搜索间隔时间(默认持续搜索型)")]
    public float SearchBreakTime = 0.33f;
    [Tooltip("持续时间")]
    public float KeepTime = 1f;
    [Tooltip("掠夺数值类型")]
    public TypeOfPlunderValue PlunderValueType;
    [Tooltip("对搜寻到的avatar掠夺的固定值")]
    public int PlunderShieldV = 5;
    [Tooltip("对搜寻到avatar掠夺的百分比")]
    public float PlunderHPRate = 0f;
    [Tooltip("相关联的产生装甲片的act")]
    public AbActPlunderShieldGiz SpawnShieldGizAct;
    [Tooltip("装甲片恢复量占掠夺量的比率")]
    public float HealRateOfPlunderValue = 1f;
    protected override bool CheckSpecificExtraCond()
    {
        //持续时间不可以小于0.5秒
        KeepTime = KeepTime < 0.5f ? 0.5f : KeepTime;
        bool result = false;
        if(TrackRadarPre && SearchPos && SpawnShieldGizAct)
        {
            result = true;
        }
        return result;
    }
    protected override void ExecuteAction()
    {
		base.ExecuteAction();
        // The act stays Running until StopSearchingPlunder sets it back to ReadyOrFinished.
        AbActionState = StateOfAbAction.Running;
        SpawnRadarToSearchTrackObj();

        //间隔一段时间窃取装甲片
        switch(WorkType)
        {
            // UntilStopByOutside starts no timer; the radar keeps searching until FailureAction or
            // SuspendAction is called.
            case TypeOfWork.UntilTimeUp:
                StartCoroutine(Timer());
            break;
        }
    }
    //生成关联的RadarObj专门用来跟踪目标位置更新信息
	protected void SpawnRadarToSearchTrackObj()
	{
        if(!TrackRadarPre)
        {
            return;
        }
        if(!TrackRadarPre.GetComponent<RadarDetecter>())
        {
            return;
        }
		SpawnedTrackRadar = GPComponentPool.Spawn(TrackRadarPre).GetComponent<RadarDetecter>();
        //绑定数个事件
        SpawnedTrackRadar.ClearMyEvent();
        SpawnedTrackRadar.UpdateTargetEvent += PlunderShieldFromTarget;
        SpawnedTrackRadar.transform.parent = SearchPos;
        SpawnedTrackRadar.transform.localPosition = Vector3.zero;
        SpawnedTrackRadar.AssignSearchData(SearchLayerM,SearchRadius,MaxSearchNum,SearchBreakTime);
        SpawnedTrackRadar.ExtraSearchRule = ExtraSearchRule;
        SpawnedTrackRadar.StartSearchingTarget();
    }
    //每次更新target list时都会调用的方法
    protected virtual void PlunderShieldFromTarget(List<GameObject> targetList,List<float> disList)
    {
        // Runs once for each radar update, so an avatar that stays in range is plundered again on
        // every search interval.
        for(int i = 0;i < targetList.Count;i++)
        {
            BasicAvatar hittedAva = targetList[i].GetComponent<BasicAvatar>();
            switch (PlunderValueType)//掠夺数值类型
            {
                case TypeOfPlunderValue.ByMaxShieldRate:
                    // The rate is taken from the owner's MaxShieldValue, not the target's: 0.2 ×
                    // 50 gives 10. The result overwrites PlunderShieldV, so ByFixValue afterwards
                    // uses the last computed value.
                    PlunderShieldV = Mathf.RoundToInt(PlunderHPRate * MyAvaOwner.MaxShieldValue);
                break;
                case TypeOfPlunderValue.ByFixValue:
                break;
            }
            //给予伤害表现
            hittedAva.GetHittedJudgement(this,BasicAvatar.TypeOfDmgOrHeal.OnlyShield,PlunderShieldV,hittedAva.transform.position);
            //根据价格等产生装甲碎片
            SpawnShieldGizAct.FixedHealV = Mathf.RoundToInt(PlunderShieldV * HealRateOfPlunderValue);
            SpawnShieldGizAct.AssignedSpawnPos = hittedAva.transform;
            // The gizmo act is reconfigured and fired once per target, at that target's transform.
            SpawnShieldGizAct.ReadyToExeAction();
        }
    }
    protected IEnumerator Timer()
    {
        yield return new WaitForSeconds(KeepTime);
        StopSearchingPlunder();
    }
    //停止搜寻&销毁
    protected void StopSearchingPlunder()
    {
        AbActionState = StateOfAbAction.ReadyOrFinished;
        SpawnedTrackRadar.StopSearchingTarget();
		SpawnedTrackRadar.DespawnSelf();
        // The radar is moved back under the pool's transform so it is no longer carried along by
        // SearchPos.
        SpawnedTrackRadar.transform.parent = GPComponentPool.transform;
        // Stops the Timer too, so a manual stop is not followed by a second stop when KeepTime
        // runs out.
        StopAllCoroutines();
    }
    public override void FailureAction()
    {
        StopSearchingPlunder();
    }
    public override void SuspendAction()
    {
        StopSearchingPlunder();
    }
}
