/*
 * Point-to-point attack for the mini AC jet that fires repeatedly while the action runs. OnExecute
 * re-arms FireCmd and m_CanTriggerAtk and registers the action with the player's manager. Each
 * update that finds the flag set calls the base OnExecute. Each hit also spawns a ball effect and
 * a ray effect stretched toward the target. The AtkCDTimer override waits a random 0.5 to 1.5
 * seconds before re-arming. Because AfterAtkCDFinish only restores FireCmd, the cooldown does not
 * end the action, and firing continues until the action is ended or suspended.
 */
using UnityEngine;
using System.Collections;
using System;

public class AmAtkAction_MiniAC_RayAtk : AutomataP2PAtk {

    [Tooltip("攻击光线特效")]
    public GameObject AtkRayEffectPre;
    [Tooltip("攻击光球特效")]
    public GameObject AtkEffectPre;
    protected EffectAnimObj  SpawnedAtkRayEffect;  

    protected MiniACFlyingVehicle MiniACJet;

    protected WaitForSeconds m_CurWaitSec;
   

    public override void OnInitFunction()
    {
        base.OnInitFunction();
        CurAtkBreakTime = OriAtkBreakTime;
        MiniACJet = RelativeAutomata as MiniACFlyingVehicle;
    }

  

    public override void OnExecute()
    {
        FireCmd = true;
        m_CanTriggerAtk = true;
        //开启更新方法
        MiniACJet.RelativePlayer.AMManager.AddUpdatingAct(this);
    }

    public override void OnUpdateFunction(float deltaTime)
    {
        //更加准确阶段性地发射线发射线
        if (m_CanTriggerAtk)
        {
            base.OnExecute();
        }

    }

    protected override void ActualP2PAtkFunc()
    {
        base.ActualP2PAtkFunc();
        if (MiniACJet.CurTargetEnermy == null)
        {
            return;
        }
        // This local shadows the inherited m_ToTargetVec field, which is left unchanged.
        Vector3 m_ToTargetVec = (MiniACJet.CurTargetEnermy.transform.position - MiniACJet.transform.position).normalized;
        //发射球形子弹特效
        MiniACJet.SpawnEffectAnim(AtkEffectPre, MiniACJet.transform.position, m_ToTargetVec, Automata.TypeOfEffectRSort.CoverAm);
        //发射线段特效
        SpawnedAtkRayEffect = MiniACJet.SpawnEffectAnim(AtkRayEffectPre, MiniACJet.transform.position, m_ToTargetVec, Automata.TypeOfEffectRSort.UnderAm);
        
        //调整Ray的伸长量
        float m_TargetRayDis = Vector3.Distance(MiniACJet.CurTargetEnermy.transform.position, MiniACJet.transform.position);
        // The ray is drawn at 80 to 100 percent of the real distance and 0.1 wide. For a target 5
        // units away, its length is 4 to 5 units.
        float m_ActuTargetRayDis = m_TargetRayDis  * UnityEngine.Random.Range(0.8f, 1f);
        SpawnedAtkRayEffect.MySprite.size = new Vector2(0.1f, m_ActuTargetRayDis);
        
    }


    public override IEnumerator AtkCDTimer()
    {
        // The flag is cleared before the wait, so updates stop calling the base execute during the
        // break.
        m_CanTriggerAtk = false;
        CurAtkBreakTime = UnityEngine.Random.Range(0.5f, 1.5f);
        m_CurWaitSec = new WaitForSeconds(CurAtkBreakTime);
        yield return m_CurWaitSec;
        m_CanTriggerAtk = true;
        RelativeAutomata.AttackEnd();
        AfterAtkCDFinish();

    }

    public override void OnEndFunction()
    {
        base.OnEndFunction();
        //关闭更新方法

        if (MiniACJet.RelativePlayer)
        {
            MiniACJet.RelativePlayer.AMManager.RemoveUpdatingAct(this);
        }

    }

    public override void OnSuspendFunction()
    {
        base.OnSuspendFunction();
        if (MiniACJet.RelativePlayer)
        {
            MiniACJet.RelativePlayer.AMManager.RemoveUpdatingAct(this);
        }
    }

    protected override void AfterAtkCDFinish()
    {
        FireCmd = true;
    }



}
