/*
 * Every fixed step while the weapon is Active, finds what the fire point faces and treats a live
 * enemy there as the target. Once a target has been held for NeedKeepTrackTime, it plays the
 * laser's warning animation and calls SwitchFireAct.ReadyToExeAction. Losing the target, or
 * CompleteFireAb, undoes both. m_HasLoadPowerPro records the switched state, so the switch and its
 * undo each run once per change. On its own timer, a pooled effect is spawned at the aim laser's
 * end at most once per MaxLaserEndEffectSpawnBreak seconds.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// 长枪专用之 ”视奸者“ 开火行为
/// </summary>
public class WFireAb_Gazer : BasicWeaponFireAb
{
    [Header("凝视者")]
    [Tooltip("切换fire的Act")]
    public AbActSwitchWFireAbFireAct SwitchFireAct;
    [Tooltip("所需瞄准时长")]
    public float NeedKeepTrackTime;

    [Tooltip("瞄准激光末端生成特效")]
    public GameObject AimLaserEndEffectPre;
    [Tooltip("末端特效生成间隔")]
    public float MaxLaserEndEffectSpawnBreak;

    protected bool m_HasLoadPowerPro;
    protected bool m_ConfirmFire;

    /// <summary>
    /// 正确追踪目标
    /// </summary>
    protected Transform m_CorrectTrackingTarget;
    protected Transform m_LastTrackingTarget;
    protected float m_Timer;

    protected float m_LaserEndEffectSpawnTimer;

    public WFireAb_Gazer() { }

    protected override void FuncOnFixedUpdate()
    {
        base.FuncOnFixedUpdate();
        GazeTargetAndSwitchFireAct();
    }

    protected void GazeTargetAndSwitchFireAct()
    {
        // 武器装备中才进行检测
        if (MyWeaponOwner.TotalState != Equipment.EquipmentState.Active)
        {
            return;
        }

        // 射线检测到前方物体,存在多个检测项时则以最近的为准
        Collider[] boxCol = Physics.OverlapBox(MyWeaponOwner.DefFirePosition.position, new Vector3(0.0f, 0.0f, 1.0f), transform.rotation,
            (int)(1 << 12));
        // The box has half extents (0, 0, 1) around the fire position and uses the layer mask 1 <<
        // 12. The first collider returned becomes the target, and the check below still accepts it
        // only if its layer is Enemy.
        if (boxCol.Length != 0)
        {
            m_CorrectTrackingTarget = boxCol[0].transform;
        }
        else
        {
            // The ray goes 100 units along transform.right against the Enemy and Obstacle layers.
            // The hits are sorted nearest first, so the closest blocker is examined first.
            RaycastHit[] rayCol = Physics.RaycastAll(MyWeaponOwner.DefFirePosition.position, transform.right, 100.0f,
                LayerMask.GetMask("Enemy", "Obstacle")).OrderBy(h => h.distance).ToArray();
            if (rayCol.Length == 0)
            {
                m_CorrectTrackingTarget = null;
            }
            else
            {
                // 遍历射线检测到的对象的距离由近到远
                for (int i = 0; i < rayCol.Length; i++)
                {
                    // A dead enemy is skipped so the search looks past it. The first live enemy
                    // wins. An Obstacle hit that comes before any live enemy ends the search with
                    // no target.
                    if (rayCol[i].transform.gameObject.layer == LayerMask.NameToLayer("Enemy"))
                    {
                        // 判断是否具有敌人脚本 && 敌人是否存活 
                        BasicAvatar enemyAva = rayCol[i].transform.GetComponent<BasicAvatar>();
                        if (enemyAva.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
                        {
                            continue;
                        }
                        else
                        {
                            m_CorrectTrackingTarget = rayCol[i].transform;
                            break;
                        }
                    }
                    else
                    {
                        // 存在比敌人距离更进的障碍物
                        m_CorrectTrackingTarget = null;
                        break;
                    }
                }
            }
        }

        // 判断此刻瞄准的对象是否为空 || 可攻击对象
        if (null == m_CorrectTrackingTarget || m_CorrectTrackingTarget.gameObject.layer != LayerMask.NameToLayer("Enemy"))
        {
            // 需要再进行一次检测确保能否归位
            if (m_HasLoadPowerPro)
            {
                // The flag is cleared first, so the undo runs once and later steps without a
                // target only reset the timer.
                m_HasLoadPowerPro = false;
                ExchangeToNormalLaserMaterial();
                SwitchFireAct.FailureAction();
            }
            // 瞄准计时器重置
            m_Timer = 0.0f;
        }
        else if (!m_HasLoadPowerPro)
        {
            // 瞄准对象成功,进行计时
            m_Timer += Time.fixedDeltaTime;
            if (m_Timer >= NeedKeepTrackTime)
            {
                // 计时成功
                m_HasLoadPowerPro = true;
                ExchangeToInBuffLaser();
                SwitchFireAct.ReadyToExeAction();

                m_Timer = 0.0f;
            }
            m_LastTrackingTarget = m_CorrectTrackingTarget;
        }
    }

    public void ExchangeToInBuffLaser()
    {
        if (!MyWeaponOwner.AimLaserEffect)
        {
            return;
        }
        // 将枪管处的激光改为警告状态激光
        MyWeaponOwner.AimLaserEffect.PlayTargetStateAnim(Effect_AimLaser.StateOfAimLaer.Warning);
    }

    public void ExchangeToNormalLaserMaterial()
    {
        if (!MyWeaponOwner.AimLaserEffect)
        {
            return;
        }
        // 将激光恢复为原先的状态
        MyWeaponOwner.AimLaserEffect.RecoverOriAnimState();
    }

    public override void CompleteFireAb(TypeOfFinishFire endType)
    {
        // The fire act and the laser are reset even if the switch never happened, so the next fire
        // starts from the normal act with a zero timer.
        base.CompleteFireAb(endType);
        // fireAb结束同时回退FireAct状态，确保不受影响下次开火正常
        SwitchFireAct.FailureAction();
        ExchangeToNormalLaserMaterial();

        m_HasLoadPowerPro = false;
        m_Timer = 0.0f;
        m_CorrectTrackingTarget = null;
    }

    public override void OnWeaponUnloaded()
    {
        base.OnWeaponUnloaded();
        // Only the target is cleared; the flag and timer are left for the next fixed step or for
        // CompleteFireAb.
        m_CorrectTrackingTarget = null;
    }

    public override void OnWeaponBeStored()
    {
        base.OnWeaponBeStored();
        m_CorrectTrackingTarget = null;
    }

    public override void OnWeaponOpenIntoUsing()
    {
        base.OnWeaponOpenIntoUsing();
        m_CorrectTrackingTarget = null;
    }

    public override void OnUpdateAimLaserEnd(bool isAimLaserInfoCorrect, RaycastHit aimLaserInfo)
    {
        base.OnUpdateAimLaserEnd(isAimLaserInfoCorrect, aimLaserInfo);

        // The timer grows by deltaTime each call until it reaches the break value; the call after
        // that spawns. With a break of 0.3 s and frames of 0.016 s, the effect spawns on roughly
        // every 20th call.
        if (MaxLaserEndEffectSpawnBreak <= m_LaserEndEffectSpawnTimer)
        {
            // 只在激光检测正确时生成
            if (isAimLaserInfoCorrect)
            {
                Transform effectTrans = EffectPool.Spawn(AimLaserEndEffectPre);
                effectTrans.transform.position = aimLaserInfo.point;
                // After a wrong hit the timer is pinned at the break value, so the next correct
                // hit spawns at once.
                m_LaserEndEffectSpawnTimer = 0.0f;
            }
            else
            {
                // 检测错误时计时器不做计算
                m_LaserEndEffectSpawnTimer = MaxLaserEndEffectSpawnBreak;
            }
        }
        else
        {
            m_LaserEndEffectSpawnTimer += Time.deltaTime;
        }
    }
}
