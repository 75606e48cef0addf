/*
 * Drives the RobGorilla boss's attacks from animation events, with each clip moment readying or
 * failing one action of an ability picked by index. Init needs MyBoss, which the base sets only
 * for boss-class owners. Init also reads the swoop dust position from the swoop ability's first
 * action, so that action must carry AbActEnemyLaunchPro. Every attack follows one shape: ready an
 * action when a hit window opens, fail it when the window closes, and end the ability on the
 * clip's last event.
 */
using UnityEngine;

public class RobGorillaAnimEvent : EnemyAnimEvent
{
    //===对象====
    protected RobGorilla m_Gorilla;

    //===技能===
    [Header("RobGorilla")]
    [Tooltip("扑倒技能")]
    public EnemyAbility.BasicEnemyAbility SwoopAb;
    [Tooltip("2连挥击技能")]
    public EnemyAbility.DoubleSwingDash DoubleSwingDashAb;
    [Tooltip("旋转冲击技能")]
    public EnemyAbility.BasicEnemyAbility RotateDashAb;
    [Tooltip("丢石块技能")]
    public EnemyAbility.BasicEnemyAbility ThrowStoneAb;
    [Tooltip("愤怒演出技能")]
    public EnemyAbility.BasicEnemyAbility AngryPerformanceAb;

    //===视觉===
    [Header("视觉表现相关")]
    [Tooltip("飞扑烟尘")]
    public GameObject SwoopEffectPre;
    protected Transform SwoopEffectPos;
    [Tooltip("旋转冲击的粒子特效物体")]
    public ParticleEffectGo RotateDashParticle;

    public override void Init(Enemy e)
    {
        base.Init(e);

        m_Gorilla = MyBoss.GetComponent<RobGorilla>();

        //透明化旋转冲击特效
        RotateDashParticle.gameObject.SetActive(false);

        //获取扑击烟尘生成位置
        SwoopEffectPos = SwoopAb.EnemyAbActionList[0].GetComponent<AbActEnemyLaunchPro>().AssignedLaunchPos;
    }

    /*动画演出*/
    //===2连挥击===
    #region ///====2连挥击====
    //第一次冲刺大跳
    public void FirstSwingDash()
    {
        DoubleSwingDashAb.FirstDash();
    }
    //第一次挥击
    public void FirstSwingAtk()
    {
        // Action 2 is the first swing's hit window, opened here and closed by EndFirstSwingAtk;
        // action 3 plays the same role for the second swing.
        DoubleSwingDashAb.EnemyAbActionList[2].ReadyToExeAction();
    }
    public void EndFirstSwingAtk()
    {
        DoubleSwingDashAb.EnemyAbActionList[2].FailureAction();
    }
    //第二次冲刺大跳
    public void SecondSwingDash()
    {
        DoubleSwingDashAb.SecondDash();
    }
    //第二次挥击
    public void SecondSwingAtk()
    {
        DoubleSwingDashAb.EnemyAbActionList[3].ReadyToExeAction();
    }
    public void EndSecondSwingAtk()
    {
        DoubleSwingDashAb.EnemyAbActionList[3].FailureAction();
    }
    //双冲刺结束
    public void EndDoubleSwing()
    {
        // The second dash action is stopped through its DashAct02 field rather than by an index,
        // then the whole ability ends.
        DoubleSwingDashAb.DashAct02.FailureAction();


        DoubleSwingDashAb.EndAbility();
    }
    #endregion  ///

    /*通过Y轴左右转换的旋转冲击*/
    #region ///====旋转冲击====
    public void RotateDash()
    {
        RotateDashAb.EnemyAbActionList[0].ReadyToExeAction();

        // The particle hidden in Init is shown here and matched to the boss's render sort;
        // EndRotateDash ends it again.
        RotateDashParticle.gameObject.SetActive(true);
        RotateDashParticle.SyncWithAnObjRenderSort(MyBoss);
    }
    //旋转判定开始
    public void RotateAtkStart()
    {
        RotateDashAb.EnemyAbActionList[1].ReadyToExeAction();
    }
    //旋转判定结束
    public void RotateAtkEnd()
    {
        RotateDashAb.EnemyAbActionList[1].FailureAction();
    }

    public void EndRotateDash()
    {
        // The visual ends first, then dash action 0 is failed and the ability ends; the spin hit
        // window, action 1, is closed separately by RotateAtkEnd.
        RotateDashParticle.EndTheParticle();

        RotateDashAb.EnemyAbActionList[0].FailureAction();

        RotateDashAb.EndAbility();
    }
    #endregion  ///

    /*扑倒吃玩家*/
    #region ///===扑倒吃玩家====
    public void SwoopAtkStart()
    {
        SwoopAb.EnemyAbActionList[0].ReadyToExeAction();
        MyBoss.SpawnEffectAtSpecificPos(SwoopEffectPre, SwoopEffectPos.position, BasicAvatar.TypeOfEffectRenderSort.AtBottom,
            false);
    }
    //扑倒判定结束
    public void SwoopAtkEnd()
    {
        SwoopAb.EnemyAbActionList[0].FailureAction();
    }

    public void EndSwoop()
    {
        SwoopAb.EndAbility();
    }
    #endregion  ///

    /*投石头*/
    #region ///====投石头====
    public void ThrowStone()
    {
        ThrowStoneAb.EnemyAbActionList[1].ReadyToExeAction();
    }

    public void EndThrowStone()
    {
        ThrowStoneAb.EndAbility();

        m_Gorilla.CheckThrowStoneTimes();
    }
    #endregion  ///

    /*愤怒演出*/
    #region ///====愤怒演出====
    public void EndAngryPerformance()
    {
        AngryPerformanceAb.EndAbility();
    }
    #endregion  ///
}
