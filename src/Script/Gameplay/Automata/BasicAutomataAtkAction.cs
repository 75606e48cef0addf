/*
 * Base attack action for an automata. TriggerAttack gates on cooldown, on Idle state (unless
 * IgnoreCurAnimState is set) and on a virtual condition, then starts the attack by animation type.
 * Once and Loop raise the Animator "Fire" bool only while the animator state is tagged Idle; None
 * calls ExecuteAttack at once. Loop attacks register with the player's AM manager so
 * OnUpdateFunction can time the loop, which ends after 1 s unless IfIgnoreLoopBreak is set. Both
 * that stop and the OnAtkComplete animation event start AtkCDTimer, which waits CurAtkBreakTime
 * and then re-enables triggering. The automata's AMTotalState is shared: starting an attack sets
 * Working and ending a loop sets Idle.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class BasicAutomataAtkAction : BasicAutomataAction
{
    public enum TypeOfAtkAnim
    {
        Once,
        Loop,
        None,
    }

    public enum TypeOfTriggerAtk
    { 
       /// <summary>
       /// ByAvatar registers this action with the player's attack list at init; BySelf adds no
       /// registration here.
       /// </summary>
       ByAvatar=1,
       BySelf=2
    }

    [Header("攻击属性相关")]
    [Tooltip("相关发射物")]
    public GameObject RelativePro;

    [HideInInspector]
    public Projectile.BasicProjectile SpawnedProThisAtk;

    [Tooltip("攻击后是否重置无人机朝向")]
    public bool ResetFaceDirAfterAtk;

    [Tooltip("本体攻击动画种类")]
    public TypeOfAtkAnim AtkAnimType;

    [Tooltip("攻击间隔")]
    public float OriAtkBreakTime=0.5f;

    [Tooltip("是否 不强制 添加Loop间隔")]
    public bool IfIgnoreLoopBreak;
    
    /// <summary>
    /// This is the wait AtkCDTimer uses, read when each cooldown starts.
    /// </summary>
    protected float CurAtkBreakTime=0.5f;

    public float TimeInLoopAtk;

    [Tooltip("行为执行是否忽略动画状态限制")]
    public bool IgnoreCurAnimState;

    [HideInInspector]
    public SpawnPool ProPool;

    /// <summary>
    /// True while a loop attack should keep playing; cleared by CheckDuringLoopAtk or OnDespawned.
    /// </summary>
    public bool IfLoopAtkFlag;

    protected bool IfPassAtkCondtThisTime = true;

    [Header("攻击相关")]
    [Tooltip("触发攻击的形式")]
    public TypeOfTriggerAtk TriggerAtkType;

    /// <summary>
    /// Cleared when an attack starts and set again after the cooldown, on a failed condition, or on
    /// despawn.
    /// </summary>
    protected bool m_CanTriggerAtk=true;
    protected WaitForSeconds m_CDTimer;


    public override void OnInitFunction() {
        ProPool = RelativeAutomata.ProPool;
        switch (TriggerAtkType) {
            case TypeOfTriggerAtk.ByAvatar:
                RelativeAutomata.RelativePlayer.AddToRelAtkAmList(this);
                break;
        }
    }


    public override void OnUpdateFunction(float deltaTime) {
        // Loop timing advances only while the automata is Working.
        if (RelativeAutomata.AMTotalState != Automata.TotalStateOfAM.Working) {
            return;
        }

        switch (AtkAnimType) {
            case TypeOfAtkAnim.Loop:
                //做一些带有循环攻击动画的检查
                if (IfLoopAtkFlag) {
                    // The check may clear the flag on this same frame, and the loop then stops
                    // right away rather than one update later.
                    TimeInLoopAtk += deltaTime;
                    CheckDuringLoopAtk();
                    if (IfLoopAtkFlag==false) {
                        StopLoopAtkAnim();
                    }
                }
                else {
                    // Reached when the flag is already false. StopLoopAtkAnim sets Idle, so later
                    // updates return early at the Working check.
                    StopLoopAtkAnim();
                }
                break;
        }
    }

    /// <summary>
    /// Ends the loop: clears "Fire", returns to Idle, optionally refaces, and starts the cooldown.
    /// </summary>
    protected virtual void StopLoopAtkAnim() {
        TimeInLoopAtk = 0;
        RelativeAutomata.AmAnimator.SetBool("Fire",false);
        RelativeAutomata.AMTotalState = Automata.TotalStateOfAM.Idle;
        if (ResetFaceDirAfterAtk) {
            // A player facing Left maps to FaceOfHorizon value 1, and any other facing maps to 0.
            Automata.FaceOfHorizon newFa = (Automata.FaceOfHorizon)((RelativeAutomata.RelativePlayer.CharaToward == BasicAvatar.CharacterToward.Left) ? 1 : 0);
            RelativeAutomata.FlipAttendant(newFa);
        }
        StartCoroutine(AtkCDTimer());
    }

    protected virtual void CheckDuringLoopAtk() {
        // Strictly greater than 1 s: at 60 frames per second, 60 frames add up to exactly 1.0, so
        // the flag clears on frame 61.
        if (TimeInLoopAtk > 1) {
            if (!IfIgnoreLoopBreak) {
                IfLoopAtkFlag = false;
            }
        }
    }

    /// <summary>
    /// Resets the trigger gate and loop flag so a pooled instance starts fresh when reused.
    /// </summary>
    public void OnDespawned() {
        m_CanTriggerAtk = true;
        IfLoopAtkFlag = false;
    }

    public override void OnExecute() {
        TriggerAttack();
    }
    
    public virtual void ExecuteAttack() {

    }

    public virtual void OnNotPassFireCondition() {
        // Keeps the action ready to try again on the next trigger, since no cooldown starts.
        m_CanTriggerAtk = true;
    }

    public virtual void TriggerAttack() {

        // Requires the cooldown to be over and either the Idle state or IgnoreCurAnimState.
        if (m_CanTriggerAtk && (RelativeAutomata.AMTotalState == Automata.TotalStateOfAM.Idle || IgnoreCurAnimState)) {
            //1.检查攻击条件
            IfPassAtkCondtThisTime = CheckAmAtkCondition();
            if (!IfPassAtkCondtThisTime) {
                OnNotPassFireCondition();
                return;
            }

            //2.是否为自己查找目标。如果是的话，每次攻击前自己找目标
            if (RelativeAutomata.IfSearchTargetBySelf) {
                // Clearing the flag makes a self-searching automata look for a fresh target before
                // each attack.
                RelativeAutomata.SearchedTargetFlag = false;
            }

            //3.进入攻击行为（有些AM无攻击动画，则可以直接执行）
            switch (AtkAnimType) {
                case TypeOfAtkAnim.Once:
                    //如果是单次攻击动画
                    if (RelativeAutomata.AmAnimStateInfo.IsTag("Idle"))//如果无人机表现状态是待机态（不是攻击态）
                    {
                        // If the animator is not in an Idle-tagged state, nothing changes and
                        // m_CanTriggerAtk stays true, so the next trigger retries.
                        RelativeAutomata.AmAnimator.SetBool("Fire", true);
                        m_CanTriggerAtk = false;
                        RelativeAutomata.AMTotalState = Automata.TotalStateOfAM.Working;
                    }
                    break;
                case TypeOfAtkAnim.None:
                    //如果无攻击动画本身（但是有攻击方式）
                    m_CanTriggerAtk = false;
                    // With no animation, the attack runs immediately inside this call.
                    RelativeAutomata.AMTotalState = Automata.TotalStateOfAM.Working;
                    ExecuteAttack();
                    break;
                case TypeOfAtkAnim.Loop:
                    //如果是循环攻击动画
                    if (RelativeAutomata.AmAnimStateInfo.IsTag("Idle"))//如果无人机表现状态是待机态（不是攻击态）
                    {
                        // Resets the loop timer and flag so OnUpdateFunction measures this loop
                        // from zero.
                        RelativeAutomata.AmAnimator.SetBool("Fire", true);
                        m_CanTriggerAtk = false;
                        IfLoopAtkFlag = true;//是否结束循环Flag转为True
                        RelativeAutomata.AMTotalState = Automata.TotalStateOfAM.Working;
                        TimeInLoopAtk = 0;

                    }

                    //Loop动画的射击触发迁移到Update中Manager的Update循环里
                    if (AtkAnimType == TypeOfAtkAnim.Loop) {
                        // This registration makes the manager call OnUpdateFunction. AtkCDTimer,
                        // OnEndFunction and OnSuspendFunction remove it.
                        RelativeAutomata.RelativePlayer.AMManager.AddUpdatingAct(this);
                    }
                    break;
            }

        }
        else {
            return;
        }
    }

    //检查无人机是否满足攻击触发条件
    protected virtual bool CheckAmAtkCondition() {
        // By default every attack passes; subclasses narrow this.
        return true;
    }

    //单体AM的攻击CD计时器
    public virtual IEnumerator AtkCDTimer() {
        // Stops the loop updates before waiting, so the loop timer does not run during the
        // cooldown.
        if (AtkAnimType == TypeOfAtkAnim.Loop) {
            RelativeAutomata.RelativePlayer.AMManager.RemoveUpdatingAct(this);
        }
        
        m_CanTriggerAtk = false;
        // Uses the current CurAtkBreakTime, so any change applies from the next cooldown.
        m_CDTimer = new WaitForSeconds(CurAtkBreakTime);
        yield return m_CDTimer;
        m_CanTriggerAtk = true;
        // Runs only after the full wait, in this order: the automata is told the attack ended,
        // then the subclass hook runs.
        RelativeAutomata.AttackEnd();
        AfterAtkCDFinish();

    }

    //单体AM的攻击CD计时器完成后，进行的函数调用
    protected virtual void AfterAtkCDFinish() {

    }

    public override void OnEndFunction() {
        if (AtkAnimType == TypeOfAtkAnim.Loop) {
            RelativeAutomata.RelativePlayer.AMManager.RemoveUpdatingAct(this);
        }
    }

    public override void OnSuspendFunction() {
        if (AtkAnimType == TypeOfAtkAnim.Loop) {
            RelativeAutomata.RelativePlayer.AMManager.RemoveUpdatingAct(this);
        }
    }

    //在动画事件实现
    public virtual void OnAtkComplete() {
        // Uses the same facing mapping as StopLoopAtkAnim, then starts the cooldown that
        // re-enables triggering.
        if (ResetFaceDirAfterAtk) {
            Automata.FaceOfHorizon newFa = (Automata.FaceOfHorizon)((RelativeAutomata.RelativePlayer.CharaToward==BasicAvatar.CharacterToward.Left)?1:0);
            RelativeAutomata.FlipAttendant(newFa);
        }
        StartCoroutine(AtkCDTimer());
    }
}
