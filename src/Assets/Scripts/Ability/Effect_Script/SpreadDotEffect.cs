/*
 * Spreads the player's flame DoT to nearby enemies. InitSelfData hooks the radar's target event
 * and builds an add-buff action from a passive ability. NoneParaFun01 starts the radar search, and
 * each radar update applies that action once per enemy found. GetRelativeData sets how many layers
 * each application stacks; it must come after InitSelfData, because AddDotAct is assigned there.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 向周围敌人扩散玩家的火焰Dot的特效
/// </summary>
public class SpreadDotEffect : EffectAnimObj
{
    [Header("向周围敌人扩散玩家的火焰Dot 的特效")]
    [Tooltip("搜敌组件")]
    public RadarDetecter MyRadar;
    [Tooltip("添加Dot的被动")]
    public BasicPassiveAbility AddDotPAb;
    protected AbActAddOneBuff AddDotAct;
    protected Player MyPlayer;

    public List<Enemy> TargetObjList = new List<Enemy>();
    [HideInInspector]
    public List<float> TargetDisList = new List<float>();
    
    public override void InitSelfData()
    {
        base.InitSelfData();
        MyRadar.ClearMyEvent();
        MyRadar.UpdateTargetEvent += AddDotToSearchedObj;
        // The passive is initialized with the game manager's player before its main action is
        // fetched below.
        AddDotPAb.InitByLocPrefab<Player>(MetalMindGameManager.PlayerSc);
        AddDotAct = AddDotPAb.MainAction.GetComponent<AbActAddOneBuff>();
    }

    public void GetRelativeData(int supLayerPerTime)
    {
        AddDotAct.SuperposLayersPerTime = supLayerPerTime;
    }

    protected void StartToSpreadDot()
    {
        MyRadar.StartSearchingTarget();
    }

    protected void AddDotToSearchedObj(List<GameObject> targetObjList, List<float> disList)
    {
        // The list is rebuilt on each radar update, so it reflects only the latest search result.
        TargetObjList.Clear();
        for(int i = 0; i < targetObjList.Count; i++)
        {
            TargetObjList.Add(targetObjList[i].GetComponent<Enemy>());
        }

        // This stores the list instance passed in by the radar, not a copy.
        TargetDisList = disList;
        if(TargetObjList.Count > 0)
        {
            for(int i = 0; i < TargetObjList.Count; i++)
            {
                // One shared action is retargeted and executed per enemy, so the targets are
                // processed one after another in radar order.
                AddDotAct.GetTargetAvaFromOutside(TargetObjList[i]);
                AddDotAct.ReadyToExeAction();
            }
        }
    }

    /// <summary>
    /// 效果的开始时间点
    /// </summary>
    public override void NoneParaFun01()
    {
        StartToSpreadDot();
    }
}
