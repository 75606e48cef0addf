/*
 * Launch action that drops projectiles at random points around the target on a randomized timer.
 * OnExecute only arms m_CanTriggerAtk and registers the action for updates. Each update that finds
 * the flag set and a target enemy present calls the base OnExecute and starts AtkCDTimer. That
 * coroutine clears the flag before its first wait, so the next frame does not fire again. After
 * the break it re-arms the flag and reports the attack end. Ending or suspending the action stops
 * the timer and unregisters the updates.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 随机轰炸区域
/// </summary>
public class AmAtkAction_MiniAC_RandomBomb : AutomataLaunchSinglePro
{

    protected float m_CurBombingBreakTime;
    protected float m_TimeFromLastBombing;


    //技能是否可以释放
    protected bool IfTaretInRange;

    //有效开火区域
    [Tooltip("有效轰炸距离")]
    public float MaxDisBtwTarget;
    //与目标的距离
    protected float m_DisBtwTarget;

    protected WaitForSeconds m_TimeBreak;

    [Header ("MiniAC FV Bomb")]
    [Tooltip("轰炸范围半径")]
    public float BombingRadius = 3;
    [Tooltip("轰炸间隔基础时间")]
    public float BombingBreakTime = 2;

    /// <summary>
    /// Same rule as the point-to-point attack: the target must be in range and its state must be
    /// Alive.
    /// </summary>
    protected override bool CheckAmAtkCondition()
    {

        bool re = true;
        IfTaretInRange = CheckIfTargetInFireRange();

        bool checkTargetSurvive = false;
        if (RelativeAutomata.MyTargetObj && RelativeAutomata.CurTargetEnermy)
        {
            checkTargetSurvive = RelativeAutomata.CurTargetEnermy.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive;
        }
        re = IfTaretInRange && checkTargetSurvive;
        return re;
    }

    /// <summary>
    /// Returns false when there is no target enemy. A distance exactly equal to MaxDisBtwTarget
    /// still passes.
    /// </summary>
    protected virtual bool CheckIfTargetInFireRange()//超距检查
    {
        bool re = true;
        if (RelativeAutomata.CurTargetEnermy)
        {
            m_DisBtwTarget = Vector3.Distance(RelativeAutomata.CurTargetEnermy.transform.position, RelativeAutomata.transform.position);
            if (m_DisBtwTarget > MaxDisBtwTarget)
            {
                re = false;
            }
        }
        else
        {
            re = false;
        }

        return re;
    }


    public override void OnExecute()
    {
        m_CanTriggerAtk = true;
        RelativeAutomata.GetManager().AddUpdatingAct(this);
    }

    public override void OnEndFunction()
    {
        base.OnEndFunction();
        StopAllCoroutines();
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);
    }

    public override void OnSuspendFunction()
    {
        base.OnSuspendFunction();
        StopAllCoroutines();
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);
    }



    public override void OnUpdateFunction(float deltaTime)
    {


        if(m_CanTriggerAtk && RelativeAutomata.CurTargetEnermy)
        {
            base.OnExecute();
            StartCoroutine(AtkCDTimer());
        }
        base.OnUpdateFunction(deltaTime);
    }
    //轰炸区域设定
    public override void ChangeProOriginPosAndRot()
    {
        base.ChangeProOriginPosAndRot();

        // With BombingRadius 3, the drop point lies anywhere within 3 units of the target in the
        // x-y plane, and the projectile points down.
        Vector2 tempCircleVec = UnityEngine.Random.insideUnitCircle * BombingRadius;
        Vector3 randomVec = new Vector3(tempCircleVec.x, tempCircleVec.y, 0);
        OriginProPos = randomVec + RelativeAutomata.CurTargetEnermy.transform.position;
        AssignedProToward = Vector3.down;
    }

    public override IEnumerator AtkCDTimer()
    {
        // For looping attacks, the action is removed from the player's manager updates during the
        // break.
        if (AtkAnimType == TypeOfAtkAnim.Loop)
        {
            RelativeAutomata.RelativePlayer.AMManager.RemoveUpdatingAct(this);
            
        }
        m_CanTriggerAtk = false;
        // With the default of 2, the break lasts 1.6 to 3 seconds.
        m_CurBombingBreakTime = BombingBreakTime * UnityEngine.Random.Range(0.8f, 1.5f);
        m_TimeBreak = new WaitForSeconds(m_CurBombingBreakTime);
        yield return m_TimeBreak;
        m_CanTriggerAtk = true;
        RelativeAutomata.AttackEnd();
        AfterAtkCDFinish();

    }
}
