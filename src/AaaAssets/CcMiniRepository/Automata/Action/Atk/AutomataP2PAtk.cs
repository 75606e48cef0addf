/*
 * Point-to-point attack for an automata: it hits the current target directly, with no projectile.
 * CheckAmAtkCondition decides whether firing is allowed, and ExecuteAttack goes through P2PAttack,
 * which runs ActualP2PAtkFunc only while FireCmd is set. ActualP2PAtkFunc faces the target and
 * applies damage, optional knockback, a sound and a hit effect; for attacks with no animation it
 * also starts the cooldown coroutine itself. When the cooldown ends, AfterAtkCDFinish ends the
 * action and re-arms FireCmd. Suspending or ending the action stops its coroutines, which cancels
 * a pending cooldown.
 */
using System;
using UnityEngine;

public class AutomataP2PAtk : BasicAutomataAtkAction
{

    //技能是否可以释放
    protected bool IfTaretInRange;

    /// <summary>
    /// P2PAttack reads this gate. The methods here set it back to true after a cooldown, after a
    /// failed fire check, and on suspend or end.
    /// </summary>
    [HideInInspector]
    public bool FireCmd = true;

    //目标位置向量
    protected Vector3 m_ToTargetVec;

    //与目标的距离
    protected float m_DisBtwTarget;

    //有效开火区域
    [Tooltip("有效开火距离（超过则停止攻击")]
    public float MaxDisBtwTarget;

    [Tooltip("命中特效")]
    public GameObject HitFlameEffectPre;
    [Tooltip("攻击音效")]
    public GameObject AtkSFXPre;
    protected SoundEffectObj AtkSFX;
    /// <summary>
    /// Chooses how ActualP2PAtkFunc builds the knockback direction.
    /// </summary>
    public enum VecOfP2PHitBack
    {
        FromSelfToTarget,
        ToHorizonVec,

    }

    [Tooltip("点对点攻击的击退方向类型")]
    public VecOfP2PHitBack P2PHitBackVec;

    /// <summary>
    /// Turns the automata by the sign of the dot product with Vector3.right. A target straight
    /// above or below gives 0, so the automata faces Left. Without a target object it does nothing.
    /// </summary>
    protected virtual void HorizonFaceToTarget()//向量方向
    {
        //默认最初朝向右
        //单位化,与目标的单位向量
        if (RelativeAutomata.MyTargetObj == null) return;
        m_ToTargetVec = (RelativeAutomata.MyTargetObj.transform.position - RelativeAutomata.transform.position).normalized;
        float whetherMoveRight = Vector3.Dot(m_ToTargetVec, Vector3.right);
        //如果该向量处于右侧，则朝向右侧


        if (whetherMoveRight > 0)
        {       
            RelativeAutomata.FlipAttendant(Automata.FaceOfHorizon.Right);
        }
        else
        {
            RelativeAutomata.FlipAttendant(Automata.FaceOfHorizon.Left);
        }

    }


    /// <summary>
    /// Firing needs both an in-range target and a target object whose enemy is Alive. The range
    /// check runs first, so m_DisBtwTarget is refreshed whenever a target enemy exists, even if the
    /// alive check then fails.
    /// </summary>
    protected override bool CheckAmAtkCondition()
    {
        
        bool re = true;
        IfTaretInRange = CheckIfTargetInFireRange();

        bool checkTargetSurvive = false;
        if(RelativeAutomata.MyTargetObj && RelativeAutomata.CurTargetEnermy)
        {
            checkTargetSurvive = RelativeAutomata.CurTargetEnermy.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive;
        }
        re = IfTaretInRange && checkTargetSurvive;
        return re;
    }

    public override void ExecuteAttack()
    {
        P2PAttack();
    }

   

    //攻击间隙的计时器
    protected override void AfterAtkCDFinish()
    {
        // One cooldown cycle ends the whole attack action. FireCmd is re-armed after the end so
        // that a later run can fire.
        OnEndFunction();
        FireCmd = true;
    }

    public virtual void P2PAttack() //只攻击一次，方向确定
    {
        if(FireCmd == true)
        {
            ActualP2PAtkFunc();
        }

    }

    protected virtual void ActualP2PAtkFunc()
    {
        // Face the target first, then refresh the attack stats from the automata's own properties,
        // so the damage passed on the next line uses current values.
        RelativeAutomata.HorizonFaceToTarget();
        RelativeAutomata.GetAtkPropFromSelfOriProp();
        RelativeAutomata.CurTargetEnermy.GetHittedJudgement(RelativeAutomata, BasicAvatar.TypeOfDmgOrHeal.Normal, RelativeAutomata.CurPerHitDamage, RelativeAutomata.CurTargetEnermy.transform.position);
        if (RelativeAutomata.CurTargetEnermy == null) return;
        //击退射击
        Vector3 myHorizonVec = Vector3.right;
        // This facing sets the direction given to the hit effect. If neither case matches, it
        // stays right.
        switch (RelativeAutomata.HorizonFace)
        {
            case Automata.FaceOfHorizon.Left:
                myHorizonVec = Vector3.left;
                break;
            case Automata.FaceOfHorizon.Right:
                myHorizonVec = Vector3.right;
                break; 
        }
        Vector3 m_AtkFlamePos = Vector3.zero;
        // The two insideUnitCircle calls draw separate samples, so x and y each fall in [-1, 1]
        // and the offset from the target can reach about 1.41 units.
        m_AtkFlamePos = RelativeAutomata.CurTargetEnermy.transform.position +  new Vector3(UnityEngine.Random.insideUnitCircle.x, UnityEngine.Random.insideUnitCircle.y, 0);

        // Knockback is applied only when both the force and the time are non-zero.
        if (RelativeAutomata.CurHitBackForceV != 0 && RelativeAutomata.CurHitBackTime != 0)
        {
            // Measured from this action's own transform, not the automata's.
            Vector3 hitBackVec = (RelativeAutomata.CurTargetEnermy.transform.position - this.transform.position).normalized;
            switch (P2PHitBackVec)
            {
                case VecOfP2PHitBack.FromSelfToTarget:
                    break;
                case VecOfP2PHitBack.ToHorizonVec:
                    // Keeps only the sign of x: (0.6, 0.8, 0) becomes (1, 0, 0), and an x of
                    // exactly 0 gives -1.
                    float normalizeX = hitBackVec.x > 0 ? 1 : -1;
                    hitBackVec = new Vector3(normalizeX, 0, 0);
                    break;

            }
            RelativeAutomata.CurTargetEnermy.StartHitBackForceMove<AutomataP2PAtk>(this, hitBackVec, RelativeAutomata.CurHitBackForceV, RelativeAutomata.CurHitBackTime, RelativeAutomata.BehavLimType);
            
        }

       
        // Only attacks without an animation start the cooldown and switch to Idle here. Once and
        // Loop start no cooldown in this method.
        switch (AtkAnimType)
        {
            case TypeOfAtkAnim.Once:
                break;
            case TypeOfAtkAnim.None:
                StartCoroutine(AtkCDTimer());
                RelativeAutomata.AMTotalState = Automata.TotalStateOfAM.Idle;
                break;
            case TypeOfAtkAnim.Loop:

                break;
        }

        if (AtkSFXPre)
        {
            // The sound plays at the automata's position and is set to play once.
            AtkSFX = AudioManager.PlaySoundEffect(AtkSFXPre, RelativeAutomata.transform.position);
            AtkSFX.AssignPlayType(SoundEffectObj.TypeOfPlay.Once);
        }

        if (HitFlameEffectPre)
        {
            RelativeAutomata.SpawnEffectAnim(HitFlameEffectPre, m_AtkFlamePos, myHorizonVec, Automata.TypeOfEffectRSort.Top);
        }
    }

    public override void OnNotPassFireCondition()
    {
        base.OnNotPassFireCondition();
		// A failed check re-arms firing and stops a looping attack so its animation does not keep
		// running.
		FireCmd = true;
		//停止持续攻击
        if (AtkAnimType == TypeOfAtkAnim.Loop)
        {
            IfLoopAtkFlag = false;
            StopLoopAtkAnim();
        }
    }

    protected override void CheckDuringLoopAtk()
    {
        base.CheckDuringLoopAtk();
    }

    /// <summary>
    /// Returns false when there is no target enemy; otherwise it caches the distance and compares
    /// it with MaxDisBtwTarget. With a limit of 8, a distance of 8 passes and 8.1 fails.
    /// </summary>
    protected virtual bool CheckIfTargetInFireRange()//超距检查
    {
        bool re = true;
        if (RelativeAutomata.CurTargetEnermy )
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

    public override void OnSuspendFunction()
    {
        base.OnSuspendFunction();
        // Stopping coroutines here cancels a cooldown timer that is still waiting.
        StopAllCoroutines();
        FireCmd = true;
    }
    public override void OnEndFunction()
    {
        base.OnEndFunction();
        StopAllCoroutines();
        FireCmd = true;
    }

 

    
}
