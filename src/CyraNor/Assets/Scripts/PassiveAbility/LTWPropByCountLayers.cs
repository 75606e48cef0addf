/*
 * A long-term property passive whose buffs grow in layers with a counted player value. On attach
 * it registers with the player through the Add method that matches LTWPropWorkType, and on detach
 * it removes itself the same way. PAbActualWork reads the matching count, and
 * CalculateEffectVByStage turns it into a layer number, updates the icon and replaces this
 * passive's buffs with ones scaled by that layer. PerLayerValueList holds the value per layer of
 * each prefab in RelativeBuffPreList and is refilled from the level table on spawn and on level
 * change. EffectValueList is rebuilt from it on every recompute.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 长期工作的属性被动中的层数叠加型
/// </summary>
public class LTWPropByCountLayers : LTWPropertyPAb
{
    /// <summary>
    /// AssignedValue has no case in the attach, detach or work switches of this class.
    /// ToggleInOneWeaponEquip is registered but has no case in PAbActualWork, so for these two
    /// values this class computes no layers.
    /// </summary>
    public enum TypeOfLTWPropWork
    {
        AssignedValue,
        LayersByAmNum,
        LayersByCurShieldV,
        LayersByCurStructV,
        LayersByKillEnemy,
        ToggleByWeaponNum,
        ToggleInOneWeaponEquip,
        LayersByNonOHTime,
        LayersByCurLostHeat,
        LayersByCurElecV,
        LayersByCurLostElecV
    }

    [Header("层数叠加型LTW属性PAb")]
    [Tooltip("长期作用属性 的作用方式")]
    public TypeOfLTWPropWork LTWPropWorkType;

    [Tooltip("是否有最大层数限制")]
    public bool IfHasMaxLayer;
    [Tooltip("叠加最大层数")]
    public int MaxLayerLim;
    /// <summary>
    /// Layers are the count divided by this value and truncated.
    /// </summary>
    [Tooltip("达到下层级所需的数值")]
    public int NumOfPerLayer = 1;
    [Tooltip("每层buff的属性变化值")]
    public List<float> PerLayerValueList = new List<float>();

    /// <summary>
    /// These hold the count and layer last applied by CalculateEffectVByStage.
    /// </summary>
    protected int TargetCountNum;
    protected int CurLayerIndex;
    protected int LastLayerIndex;

    public LTWPropByCountLayers() { }

    protected override void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        base.OnSpawned(pool);
        // This runs after base.OnSpawned has filled EffectValueList from level 0, and takes the
        // same level-0 values as the per-layer values.
        if (LvEffectList.Count > 0)
        {
            PerLayerValueList.Clear();
            for (int i = 0; i < LvEffectList[0].LTWBuffValueThisLv.Count; i++)
            {
                PerLayerValueList.Add(LvEffectList[0].LTWBuffValueThisLv[i]);
            }
        }
    }

    public override void AttachToOwner()
    {
        base.AttachToOwner();

        switch (LTWPropWorkType)
        {
            case TypeOfLTWPropWork.LayersByAmNum:
                MyPlayerOwner.AddToLTWPAbByAmNum(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurShieldV:
                MyPlayerOwner.AddToLTWPAbByShieldNum(this);
                break;
            case TypeOfLTWPropWork.LayersByCurStructV:
                MyPlayerOwner.AddToLTWPAbByStructV(this);
                break;
            case TypeOfLTWPropWork.LayersByKillEnemy:
                MyPlayerOwner.AddToLTWPAbByKillEnemy(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.ToggleByWeaponNum:
                MyPlayerOwner.AddToLTWPAbByWeaponNum(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.ToggleInOneWeaponEquip:
                MyPlayerOwner.AddToLTWPAbInOneWeapon(GetComponent<LTWPropertyPAb>());
                break;
            case TypeOfLTWPropWork.LayersByNonOHTime:
                MyPlayerOwner.AddToLTWPAbByNonOHTime(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurLostHeat:
                MyPlayerOwner.AddToLTWPAbByCurLostHeat(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurElecV:
                MyPlayerOwner.AddToLTWPAbByCurElecV(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurLostElecV:
                MyPlayerOwner.AddToLTWPAbByCurLostElecV(GetComponent<LTWPropByCountLayers>());
                break;
        }
    }

    public override void DetachFromOwner()
    {
        // The registration is removed before base.DetachFromOwner, which despawns this passive.
        switch (LTWPropWorkType)
        {
            case TypeOfLTWPropWork.LayersByAmNum:
                MyPlayerOwner.RemoveLTWPAbByAmNum(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurShieldV:
                MyPlayerOwner.RemoveLTWPAbByShieldNum(this);
                break;
            case TypeOfLTWPropWork.LayersByCurStructV:
                MyPlayerOwner.RemoveLTWPAbByStructV(this);
                break;
            case TypeOfLTWPropWork.LayersByKillEnemy:
                MyPlayerOwner.RemoveLTWPAbByKillEnemy(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.ToggleByWeaponNum:
                MyPlayerOwner.RemoveLTWPAbByWeaponNum(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.ToggleInOneWeaponEquip:
                MyPlayerOwner.RemoveLTWPAbInOneWeapon(GetComponent<LTWPropertyPAb>());
                break;
            case TypeOfLTWPropWork.LayersByNonOHTime:
                MyPlayerOwner.RemoveLTWPAbByNonOHTime(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurLostHeat:
                MyPlayerOwner.RemoveLTWPAbByCurLostHeat(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurElecV:
                MyPlayerOwner.RemoveLTWPAbByCurElecV(GetComponent<LTWPropByCountLayers>());
                break;
            case TypeOfLTWPropWork.LayersByCurLostElecV:
                MyPlayerOwner.RemoveLTWPAbByCurLostElecV(GetComponent<LTWPropByCountLayers>());
                break;
        }
        base.DetachFromOwner();
    }

    public override void CheckConditionOfWork()
    {
        // The base check resets ConditionOfWork to true and applies its own tests; the checks
        // below can only clear it.
        base.CheckConditionOfWork();

        // 检测数组是否一致
        if (RelativeBuffPreList.Count != PerLayerValueList.Count)
        {
            // CalculateEffectVByStage indexes PerLayerValueList by each RelativeBuffPreList entry,
            // so the two counts must be equal.
            ConditionOfWork = false;
        }

        // 衍生修稿检测
        List<PropertyBuff.TypeOfProperty> checkList = new List<PropertyBuff.TypeOfProperty>();
        // A relative buff whose PropertyBuff type is MaxShieldV or MaxStructV disables this
        // passive.
        checkList.Add(PropertyBuff.TypeOfProperty.MaxShieldV);
        checkList.Add(PropertyBuff.TypeOfProperty.MaxStructV);
        for (int i = 0; i < checkList.Count; i++)
        {
            if (IfContainTargetPropInMyBuff(checkList[i]))
            {
                ConditionOfWork = false;
            }
        }
    }

    /// <summary>
    /// A linear scan over the prefabs that returns true at the first matching PropertyType; an
    /// empty list gives false.
    /// </summary>
    protected bool IfContainTargetPropInMyBuff(PropertyBuff.TypeOfProperty propType)
    {
        bool ifContain = false;
        for (int i = 0; i < RelativeBuffPreList.Count; i++)
        {
            PropertyBuff.TypeOfProperty curProp = RelativeBuffPreList[i].GetComponent<PropertyBuff>().PropertyType;
            if (curProp == propType)
            {
                ifContain = true;
                break;
            }
        }
        return ifContain;
    }

    public override void UpdatePAbToLvEffect(int LvIndex)
    {
        // LvIndex is 1-based. With 3 levels, LvIndex 3 uses entry 2, while 0 or 4 returns with
        // nothing changed. The base is not called, so EffectValueList is only rebuilt at the next
        // CalculateEffectVByStage.
        int lvIdx = LvIndex - 1;
        if (lvIdx < 0)
        {
            return;
        }
        if (LvEffectList.Count < LvIndex)
        {
            return;
        }

        PerLayerValueList.Clear();
        for (int i = 0; i < LvEffectList[lvIdx].LTWBuffValueThisLv.Count; i++)
        {
            PerLayerValueList.Add(LvEffectList[lvIdx].LTWBuffValueThisLv[i]);
        }

        if (IfHasMaxLayer)
        {
            // MaxLayerLim is taken from the level only when the cap is enabled.
            MaxLayerLim = LvEffectList[lvIdx].MaxLTWLayers;
        }
    }

    protected virtual void CalculateEffectVByStage(int targetCountNum)
    {
        // The float division is cast to int and truncates toward zero. A count of 7 with
        // NumOfPerLayer 3 gives 2.33, so 2 layers; with a cap of 1 it becomes 1.
        int targetLayer = (int)((float)targetCountNum / (float)NumOfPerLayer);
        // 是否超出最大层数
        if (IfHasMaxLayer == true &&
            targetLayer > MaxLayerLim)
        {
            targetLayer = MaxLayerLim;
        }

        // 效果记录
        TargetCountNum = targetCountNum;
        // 层级记录
        CurLayerIndex = targetLayer;

        // 图标显示层数
        if (m_SpawnedBuffNode)
        {
            // Zero layers hides the icon; otherwise the icon shows the layer count.
            if (CurLayerIndex == 0)
            {
                m_SpawnedBuffNode.gameObject.SetActive(false);
            }
            else
            {
                m_SpawnedBuffNode.ChangeText(CurLayerIndex.ToString());
                m_SpawnedBuffNode.gameObject.SetActive(true);
            }
        }

        EffectValueList.Clear();
        // 数值计算公式
        for (int i = 0; i < RelativeBuffPreList.Count; i++)
        {
            // For example, 0.05 per layer at 2 layers gives 0.1. Zero layers still spawns the
            // buffs below, with a value of 0.
            float evaAns = PerLayerValueList[i] * CurLayerIndex;
            EffectValueList.Add(evaAns);
        }

        // 效果结算
        // 先移除此PAb之间的效果，再施加新效果
        FailurePAb();
        // FailurePAb removes every tracked buff and empties the list, so the old layer's buffs are
        // not stacked with the new ones. Only buffs the owner accepted (AddedBuffThisTime) are
        // tracked for the next removal.
        for (int i = 0; i < RelativeBuffPreList.Count; i++)
        {
            Buff spawnedBuffIns = MyAvaOwner.SpawnAndAssignBuff(RelativeBuffPreList[i], MyAvaOwner, EffectValueList[i]);
            MyAvaOwner.CheckBuffAndAdd(spawnedBuffIns);

            if (MyAvaOwner.AddedBuffThisTime)
            {
                m_SpawnedBuffList.Add(spawnedBuffIns);
            }
        }
    }

    /// <summary>
    /// This does not call the base, so every buff goes through CalculateEffectVByStage rather than
    /// being spawned directly from EffectValueList.
    /// </summary>
    public override void PAbActualWork()
    {
        // 根据计数模式判断
        switch (LTWPropWorkType)
        {
            case TypeOfLTWPropWork.LayersByAmNum:
                CalculateEffectVByStage(MyPlayerOwner.MyAutomataList.Count);
                break;
            case TypeOfLTWPropWork.LayersByCurShieldV:
                CalculateEffectVByStage(MyPlayerOwner.ShieldValue);
                break;
            case TypeOfLTWPropWork.LayersByCurStructV:
                CalculateEffectVByStage(MyPlayerOwner.StructValue);
                break;
            case TypeOfLTWPropWork.LayersByKillEnemy:
                CalculateEffectVByStage(MyPlayerOwner.KilledEnemyCount);
                break;
            case TypeOfLTWPropWork.ToggleByWeaponNum:
                // Counts the non-null weapon slots, giving 0, 1 or 2.
                int weaponNum = (MyPlayerOwner.Weapon01 == null ? 0 : 1) + (MyPlayerOwner.Weapon02 == null ? 0 : 1);
                CalculateEffectVByStage(weaponNum);
                break;
            case TypeOfLTWPropWork.LayersByNonOHTime:
                // The cast truncates, so 4.9 becomes 4.
                int nonOHTime = (int)MyPlayerOwner.KeepNonOverHeatTime;
                CalculateEffectVByStage(nonOHTime);
                break;
            case TypeOfLTWPropWork.LayersByCurLostHeat:
                CalculateEffectVByStage(MyPlayerOwner.CurLostHeatValue);
                break;
            case TypeOfLTWPropWork.LayersByCurElecV:
                CalculateEffectVByStage((int)MyPlayerOwner.ElectricityValue);
                break;
            case TypeOfLTWPropWork.LayersByCurLostElecV:
                CalculateEffectVByStage((int)MyPlayerOwner.CurLostElecV);
                break;
        }
    }
}
