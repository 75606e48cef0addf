/*
 * The base for long-term property passives. On attach it parents itself under the player, joins
 * the owner's AllLTWPAbList once and creates a hidden icon. PAbActualWork spawns one buff per
 * prefab with the EffectValueList value at the same index and keeps those the owner accepted,
 * which FailurePAb later removes. CheckConditionOfWork requires both lists to match and, for local
 * triggers, the related equipment to be Active. Detach reverses attach and despawns the passive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 长期工作的属性型PAb合集(长期持续影响属性值时继承此类)
/// </summary>
public class LTWPropertyPAb : BasicPassiveAbility
{
    /// <summary>
    /// RelativeBuffPreList and EffectValueList are paired by index, so their counts must match.
    /// </summary>
    [Header("LTW长期作用属性型被动")]
    [Tooltip("相关属性buff List（此类buff都为永久型且不可消除）")]
    public List<GameObject> RelativeBuffPreList = new List<GameObject>();
    [Tooltip("对应的buff的属性影响值")]
    public List<float> EffectValueList = new List<float>();

    [Tooltip("是否是Core的电量属性专属LTW")]
    public bool IsCoreElecLTW;

    [Tooltip("")]
    public Sprite BuffIcon;

    /// <summary>
    /// These are the buffs this passive placed on its owner; FailurePAb removes them and clears the
    /// list.
    /// </summary>
    protected List<Buff> m_SpawnedBuffList = new List<Buff>();

    protected PlayerBuffStateNode m_SpawnedBuffNode;

    public LTWPropertyPAb() { }

    protected override void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        base.OnSpawned(pool);

        // The type is set here on every spawn.
        PassiveTotalType = TotalTypeOfPassive.LongTermWork;

        if (LvEffectList.Count > 0)
        {
            EffectValueList.Clear();
            for (int i = 0; i < LvEffectList[0].LTWBuffValueThisLv.Count; i++)
            {
                EffectValueList.Add(LvEffectList[0].LTWBuffValueThisLv[i]);
            }
        }
    }

    public override void UpdatePAbToLvEffect(int LvIndex)
    {
        // The same 1-based rule applies: LvIndex 0 or above the level count leaves EffectValueList
        // unchanged.
        int lvIdx = LvIndex - 1;
        if (lvIdx < 0)
        {
            return;
        }
        if (LvEffectList.Count < LvIndex)
        {
            return;
        }

        EffectValueList.Clear();
        for (int i = 0; i < LvEffectList[lvIdx].LTWBuffValueThisLv.Count; i++)
        {
            EffectValueList.Add(LvEffectList[lvIdx].LTWBuffValueThisLv[i]);
        }
    }

    /// <summary>
    /// 专用于装备提供的PAb依附于owner之上
    /// </summary>
    public override void AttachToOwner()
    {
        if (MyPlayerOwner)
        {
            transform.parent = MyPlayerOwner.PAbInsParentTrans;
            transform.localPosition = Vector3.zero;
        }

        // 玩家所持有的刀来提供LTW被动且来自于武器时，需要保证不能被重复添加
        if (!MyAvaOwner.AllLTWPAbList.Contains(this))
        {
            // The Contains check keeps a repeated attach from adding a duplicate entry.
            MyAvaOwner.AllLTWPAbList.Add(this);
        }

        InstallState = StateOfInstall.Installed;
        // The icon node is created once per attach and stays hidden until a buff is applied.
        if (BuffIcon && !m_SpawnedBuffNode)
        {
            m_SpawnedBuffNode = MetalMindGameManager.GMInstance.UIPool.Spawn(UIManager.UIMInstance.PlayerBuffStateNodePre.transform).GetComponent<PlayerBuffStateNode>();
            m_SpawnedBuffNode.InitNode(UIManager.UIMInstance.PlayerBuffStateRoot, BuffIcon);
            m_SpawnedBuffNode.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 专用于脱离装备的PAb
    /// </summary>
    public override void DetachFromOwner()
    {  
        if (MyAvaOwner.AllLTWPAbList.Contains(this))
        {
            MyAvaOwner.AllLTWPAbList.Remove(this);
        }
        // The order is: leave the owner's list, despawn, mark as not installed, then return the
        // icon to the pool. Nulling the node lets a later attach create a new one.
        DespawnThisPAb();

        InstallState = StateOfInstall.NotInstalled;
        if (m_SpawnedBuffNode)
        {
            MetalMindGameManager.GMInstance.UIPool.Despawn(m_SpawnedBuffNode.transform);
            m_SpawnedBuffNode = null;
        }
    }

    /// <summary>
    /// 装备面板刷新时的PAb重新配置
    /// </summary>
    public override void OnEquipedFunc()
    {
        // The values are replaced with exactly two, the core's ExtraElecMaxLim and then
        // ExtraElecRecover, so RelativeBuffPreList needs two prefabs in that order. A null core
        // returns before PAbReadyToWork.
        if (IsCoreElecLTW)
        {
            BasicCore coreIns = MyPlayerOwner.CoreMode;
            if (coreIns == null)
            {
                return;
            }

            EffectValueList.Clear(); // 先清除
            EffectValueList.Add(coreIns.ExtraElecMaxLim);
            EffectValueList.Add(coreIns.ExtraElecRecover);
        }
        PAbReadyToWork();
    }

    public override void CheckConditionOfWork()
    {
        // The flag starts as true on each check, so an earlier failure does not persist.
        ConditionOfWork = true;

        // 检测数组是否一致
        if (RelativeBuffPreList.Count != EffectValueList.Count)
        {
            ConditionOfWork = false;
        }
        else
        {
            for (int i = 0; i < RelativeBuffPreList.Count; i++)
            {
                if (RelativeBuffPreList[i] == null)
                {
                    ConditionOfWork = false;
                    break;
                }
            }
        }

        // 局部作用生效
        if (ConditionOfWork == true)
        {
            switch (TriggerArea)
            {
                case AreaOfTrigger.LocalTrigger:
                    // A missing related equipment passes; only an assigned equipment that is not
                    // Active blocks the passive.
                    if (PAbRelativeEquipment && PAbRelativeEquipment.TotalState != Equipment.EquipmentState.Active)
                    {
                        ConditionOfWork = false;
                    }
                    break;
                case AreaOfTrigger.GlobalTrigger:
                    break;
            }
        }
    }

    public override void PAbActualWork()
    {
        // 传递buff
        for (int i = 0; i < RelativeBuffPreList.Count; i++)
        {
            Buff spawnedBuffIns = MyAvaOwner.SpawnAndAssignBuff(RelativeBuffPreList[i], MyAvaOwner, EffectValueList[i]);
            MyAvaOwner.CheckBuffAndAdd(spawnedBuffIns);
            // The flag is read right after CheckBuffAndAdd to learn whether the owner kept this
            // buff; rejected buffs are not tracked.
            if (MyAvaOwner.AddedBuffThisTime)
            {
                m_SpawnedBuffList.Add(spawnedBuffIns);
                if (m_SpawnedBuffNode)
                {
                    m_SpawnedBuffNode.gameObject.SetActive(true);
                }
            }
        }
    }

    public override void FailurePAb()
    {
        base.FailurePAb();
        // The buffs are removed as NaturalEnding, and clearing the list makes a second call do
        // nothing.
        if (m_SpawnedBuffList.Count > 0)
        {
            for (int i = 0; i < m_SpawnedBuffList.Count; i++)
            {
                MyAvaOwner.RemoveBuffByIns(m_SpawnedBuffList[i], Buff.TypeOfEnding.NaturalEnding);
            }
            m_SpawnedBuffList.Clear();
        }
    }

    public override void TotalFailureAbility()
    {
        base.TotalFailureAbility();
        FailurePAb();
    }
}
