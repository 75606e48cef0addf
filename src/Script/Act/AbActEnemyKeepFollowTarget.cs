/*
 * Makes an enemy chase its target avatar with its navigation agent. The chase stops when a time
 * limit passes, when the straight-line distance grows too large, or when the target dies.
 * ExecuteAction registers this action on the target, sets the agent's stopping distance and starts
 * a coroutine that samples the distance every 0.1 s. It can also spawn a start, link and end
 * effect drawn between the two. Update calls FollowTarget on each frame while the action runs.
 * Failure, suspension and completion all go through GeneralStopFollowFunc, which unregisters the
 * action, resets the stopping distance, stops the coroutine, raises OnFollowEndEvent and removes
 * the effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;
// 一个初步实现的敌方 持续追踪玩家
public class AbActEnemyKeepFollowTarget : BasicAbAction
{
    // 开启后 执行组件的计时
    protected float m_startTime;

    // 追逐到可以瞄准的距离
    [Tooltip("是否需要追逐到可以瞄准目标")]
    public bool IfNeedChaseToAimTarget;
    /// <summary>
    /// Result of the latest raycast aim check. It decides whether the enemy's own stopping distance
    /// or ClosestDisForFollow applies.
    /// </summary>
    protected bool canAimCondt;

    // 数据
    protected float m_LineDisBtwTarget;
    /// <summary>
    /// Handle of CalculateLineDis, which refreshes m_LineDisBtwTarget every 0.1 s. The distance
    /// limit and the link length therefore use a value up to 0.1 s old.
    /// </summary>
    protected Coroutine DisCalcuCoro;
    /// <summary>
    /// Raised whenever following stops. It is also raised when the execution conditions fail, so
    /// listeners hear of an end even if following never began.
    /// </summary>
    public event AbActEnemyKeepFollowTarget.OnFollowEndHandle OnFollowEndEvent;
    protected BasicAvatar MyTargetAva;
    /// <summary>
    /// Guards both the per-frame follow and the distance coroutine loop. Clearing it lets the
    /// coroutine exit the next time it wakes.
    /// </summary>
    protected bool KeepFollowFlag;

    /// <summary>
    /// Unit vector from the enemy to the target, recomputed on each frame. It rotates the link
    /// effect and places the end effect.
    /// </summary>
    protected Vector3 FollowTowardVec;

    protected float LinkEffectLength;

    [Header(" ")]
    // 与target绘制连接特效
    [Tooltip("是否与目标间建立连接特效")]
    public bool IfBuildLinkEffect;
    [Tooltip("起点")]
    public Transform StartPoint;
    [Tooltip("起点特效")]
    public GameObject StartPEffectPre;
    protected EffectAnimObj StartPEffect;
    [Tooltip("终点特效")]
    public GameObject EndPEffectPre;
    protected EffectAnimObj EndPEffect;
    [Tooltip("连接特效")]
    public GameObject LinkEffectPre;
    protected EffectAnimObj LinkEffect;

    [Header("敌人持续跟随它的目标")]

    [Tooltip("是否有保持跟随的最大时间")]
    public bool IfHasFollowTime = true;
    [Tooltip("保持跟随的持续时间")]
    public float KeepFollowTime = 5f;
    [Tooltip("是否应用Enemy的停止距离")]
    public bool IfUseEnemyStopDis = true;
    [Tooltip("指定的停止距离")]
    public float AssignedStopDis = 1f;
    /// <summary>
    /// Stopping distance used while the raycast says the target can't be aimed at yet, so the enemy
    /// closes in to 1.5 units.
    /// </summary>
    protected float ClosestDisForFollow = 1.5f;

    [Tooltip("执行时是否需要目标可见")]
    public bool IfNeedTargetVisible = true;

    [Tooltip("跟随期间，是否会因为超出直线距离导致行为fail")]
    public bool WillFailForOutOfDis = true;
    [Tooltip("若会因距离fail， 能保持跟随的最大距离")]
    public float MaxDisBeforeFail = 5f;


    // ------------------------- event 部分

    // 跟随结束时 触发事件
    public delegate void OnFollowEndHandle();


    // method -----------部分
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
    }

    protected override bool CheckSpecificExtraCond()
    {
        // With IfNeedTargetVisible set, an invisible target fails the check. Otherwise any target
        // avatar passes.
        bool ifPass = false;

        if (MyEnemy && MyEnemy.TargetAvatar)
        {
            if (IfNeedTargetVisible)
            {
                if (!MyEnemy.TargetAvatar.IsInvisible)
                {
                    ifPass = true;
                }
            }
            else
            {
                ifPass = true;
            }
        }

        return ifPass;
    }

    protected override void OnDidntPassExeCondition()
    {
        // 触发 本act 结束的事件
        if (OnFollowEndEvent != null)
        {
            OnFollowEndEvent();
        }
    }

    protected override void ExecuteAction()
    {
        // The target is captured once here, so later changes to MyEnemy.TargetAvatar don't
        // redirect this run.
        MyTargetAva = MyEnemy.TargetAvatar;
        // 还要确定目标有此类动画
        MyTargetAva.AddAKeepRelateActToMe(this);

        FollowTowardVec = (MyTargetAva.transform.position - MyEnemy.transform.position).normalized;

        // 寻路状态下的目标停止距离重定义
        if (IfUseEnemyStopDis)
        {
            MyEnemy.ResetEnemyStopDis();
        }
        else
        {
            MyEnemy.MyAgent.stoppingDistance = AssignedStopDis;
        }

        KeepFollowFlag = true;
        AbActionState = StateOfAbAction.Running;
        m_startTime = Time.time;
        // Started after KeepFollowFlag is set, because the coroutine loop exits at once while the
        // flag is false.
        DisCalcuCoro = StartCoroutine(CalculateLineDis());

        if (IfBuildLinkEffect)
        {
            BuilLinkEffectBtwTarget();
        }
    }

    public override void FailureAction()
    {
        GeneralStopFollowFunc();

    }
    public override void SuspendAction()
    {
        GeneralStopFollowFunc();

    }

    public override void CompleteAction()
    {
        GeneralStopFollowFunc();
    }

    protected virtual void GeneralStopFollowFunc()
    {
        if (MyTargetAva)
        {
            MyTargetAva.RemoveAKeepRelateActFromMe(this);
        }

        KeepFollowFlag = false;
        AbActionState = StateOfAbAction.ReadyOrFinished;

        MyEnemy.ResetEnemyStopDis();

        // Stopping the coroutine makes it end at once. Its loop would otherwise end on its own
        // only at its next wake, once KeepFollowFlag is false.
        if (DisCalcuCoro != null)
        {
            StopCoroutine(DisCalcuCoro);
        }

        // 触发 本act 结束的事件
        if (OnFollowEndEvent != null)
        {
            OnFollowEndEvent();
        }

        if (IfBuildLinkEffect)
        {
            DespawnLinkEffect();
        }
    }

    protected override void Update()
    {
        base.Update();
        switch (AbActionState)
        {
            case StateOfAbAction.ReadyOrFinished:
                break;
            case StateOfAbAction.Running:
                
                if (KeepFollowFlag)
                {
                    FollowTarget();
                }
                
                break;

        }
    }

    protected virtual void FollowTarget()
    {
        // 计时
        if (IfHasFollowTime)
        {
            // Example: started at time 10 with KeepFollowTime 5, the follow completes on the first
            // frame after time 15.
            if (Time.time > m_startTime + KeepFollowTime)
            {
                CompleteAction();
                return;
            }
        }

        // 距离约束
        if (WillFailForOutOfDis && m_LineDisBtwTarget > MaxDisBeforeFail)
        {
            // With MaxDisBeforeFail 5, a sampled distance of 5.2 fails the action even if the
            // agent is still moving.
            FailureAction();
            return;
        }

        if (MyTargetAva.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
        {
            FailureAction();
            return;
        }

        // Set again on each frame. Every stop above sets ReadyOrFinished and returns before
        // reaching this line.
        AbActionState = StateOfAbAction.Running;
        MyEnemy.MoveToTargetPos(MyTargetAva.transform.position);

        // 线段向量
        FollowTowardVec = (MyTargetAva.transform.position - MyEnemy.transform.position).normalized;

        if (IfNeedChaseToAimTarget)
        {
            // The raycast length is the agent's remaining path distance, not the straight-line
            // distance.
            canAimCondt = CheckIfCanAimtoTarget(MyTargetAva.gameObject, MyEnemy.MyAgent.remainingDistance);

            if (canAimCondt)
            {
                // Enemy设定的停止距离
                MyEnemy.ResetEnemyStopDis();
                if (MyEnemy.MyAgent.remainingDistance < MyEnemy.MyAgent.stoppingDistance)
                {
                    MyEnemy.StopMoving();
                }
            }
            else
            {
                // Until aiming is possible, the enemy has to close in to ClosestDisForFollow
                // rather than stop at its usual distance.
                MyEnemy.OverrideEnemyStopDis(ClosestDisForFollow);
            }
        }
        else
        {
            // A remaining distance below the stopping distance means the enemy is close enough, so
            // it halts. The follow keeps running, and MoveToTargetPos is still called on the next
            // frame.
            if (MyEnemy.MyAgent.remainingDistance < MyEnemy.MyAgent.stoppingDistance)
            {
                MyEnemy.StopMoving();
            }
        }

        // 与Target 绘制连接线
        if (IfBuildLinkEffect)
        {
            UpdateLinkEffect();
        }
    }

    protected IEnumerator CalculateLineDis()
    {
        while (KeepFollowFlag)
        {
            m_LineDisBtwTarget = Vector3.Distance(MyEnemy.transform.position, MyTargetAva.transform.position);

            yield return new WaitForSeconds(0.1f);
        }
    }

    protected virtual void BuilLinkEffectBtwTarget()
    {
        // All three effects spawn at StartPoint. The start and link effects follow StartPoint,
        // while UpdateLinkEffect moves the end effect on each frame.
        StartPEffect = SpawnEffectAtSpecPos(StartPEffectPre, StartPoint,
            TypeOfEffectRenderSort.CoverOwner);
        StartPEffect.StarttoFollowTrans(StartPoint);
        StartPEffect.SyncRenderSortWithAnObj(MyEnemy, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);


        LinkEffect = SpawnEffectAtSpecPos(LinkEffectPre, StartPoint,
            TypeOfEffectRenderSort.CoverOwner);
     
        // 一会儿就可设置
        LinkEffect.MySprite.size = new Vector2(1, 0);
        LinkEffect.StarttoFollowTrans(StartPoint);
        LinkEffect.SyncRenderSortWithAnObj(MyEnemy, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);

        EndPEffect = SpawnEffectAtSpecPos(EndPEffectPre, StartPoint,
            TypeOfEffectRenderSort.CoverOwner);
        EndPEffect.SyncRenderSortWithAnObj(MyTargetAva, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
    }

    protected virtual void UpdateLinkEffect()
    {
        if (LinkEffect)
        {
            LinkEffect.SetEffectToward(FollowTowardVec);

            // The length runs between the two collider edges: a distance of 4 with radii 0.5 and
            // 0.3 gives 3.2. If the result is 0 or less, the full centre distance is used instead.
            LinkEffectLength = m_LineDisBtwTarget - MyEnemy.MyRigiColl.radius - MyTargetAva.MyRigiColl.radius;
            if (LinkEffectLength <= 0)
            {
                LinkEffectLength = m_LineDisBtwTarget;
            }
            LinkEffect.MySprite.size = new Vector2(1, LinkEffectLength);
        }

        // 设置endP特效的位置
        if (EndPEffect)
        {
            // Placed at the far end of the link, so its position is taken from LinkEffect's
            // position.
            EndPEffect.transform.position = LinkEffect.transform.position + FollowTowardVec * LinkEffectLength;
        }

    }

    protected void DespawnLinkEffect()
    {
        if (StartPEffect)
        {
            StartPEffect.DisappearSelf();
        }

        if (LinkEffect)
        {
            LinkEffect.DisappearSelf();
        }

        if (EndPEffect)
        {
            EndPEffect.DisappearSelf();
        }

        // Cleared so that a later UpdateLinkEffect or a second despawn finds no stale references.
        StartPEffect = null;
        LinkEffect = null;
        EndPEffect = null;
    }

    /// <summary>
    /// Casts along the enemy's current aim vector, from its weapon part or from its own position if
    /// it has none, against layer 11 plus the target's layer. The result is true when the first hit
    /// is on the target's layer, when checkDis is under 1, or when targetGo is null.
    /// </summary>
    protected bool CheckIfCanAimtoTarget(GameObject targetGo, float checkDis)
    {
        // targetGo为null的特殊情况
        if (targetGo == null)
        {
            return true;
        }

        bool condt = false;

        LayerMask layer = 0 | (1 << 11) | (1 << targetGo.layer);
        Vector3 startPos = MyEnemy.transform.position;

        if (MyEnemy.IndieWeaponPart)
        {
            startPos = MyEnemy.IndieWeaponPart.position;
        }

        if (Physics.Raycast(startPos, MyEnemy.CurAimVec.normalized,
            out RaycastHit aimCheckResult, checkDis, layer))
        {
            // Any object on the target's layer counts, not only the target itself.
            if (aimCheckResult.transform.gameObject.layer == targetGo.layer)// 那么这将代表能够瞄准
            {
                condt = true;
            }
            else
            {
                condt = false;
            }
        }
        else
        {
            condt = false;
        }

        // 当距离< 1 时，强制可瞄准
        if (checkDis < 1f)
        {
            condt = true;
        }

        return condt;
    }
}
