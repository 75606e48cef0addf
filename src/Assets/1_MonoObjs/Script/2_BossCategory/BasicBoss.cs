/*
 * Extends Enemy with a boss stage machine, a knockdown gauge, and links to the boss room and boss
 * health bar. The room drives the opening: PlayOnstageShow starts the show, the animation end
 * reaches OnStageAnimEnd, which tells the room, and the room then calls StartTheBoss to enter
 * Stage01. Once StartToTimeBossStage is called, Update runs DecideWhichStage every frame until
 * death or StopTimingBossStage. Shield and structure losses both feed the knockdown gauge, and
 * death hands control back to the room.
 */
using UnityEngine;

/// <summary>
/// Boss基类：在Enemy之上加入Boss阶段（登场演出、阶段计时与转换）、击倒值以及与Boss房间、Boss血条的关联
/// </summary>
public class BasicBoss : Enemy
{
    public enum StageOfBoss
    {
        CutScene,   //演出中（登场/被击败），行为树主体不执行
        Stage01,
        Stage02,
        Stage03
    }

    [Header("Boss相关")]
    [Tooltip("当前Boss阶段")]
    public StageOfBoss BossStage = StageOfBoss.CutScene;
    [HideInInspector] public BasicBossRoom RelativeBossRoom;
    [HideInInspector] public BossStateBar MyBossHPBar;

    [Tooltip("登场演出动画状态名")]
    public string OnStageShowStateName = "OnStage";

    [Tooltip("击倒值上限")]
    public float HitDownMaxValue = 100f;
    [Tooltip("受到的伤害转换为击倒值的比率")]
    public float HitDownRateOfDmg = 1f;
    [HideInInspector] public float CurHitDownV;

    //各阶段的停留时间，由行为树确认阶段时（StartToTimeBossStage）开始累计
    protected float TimeInStage01;
    protected float TimeInStage03;
    protected bool m_IsTimingBossStage;

    protected override void OnSpawned()
    {
        base.OnSpawned();
        // Resets per-spawn state so a reused instance starts in CutScene with an empty gauge and
        // no stage timing. The stage timers are reset later by ConvertToStage01 and
        // ConvertToStage03.
        BossStage = StageOfBoss.CutScene;
        CurHitDownV = 0f;
        m_IsTimingBossStage = false;
    }

    protected override void Update()
    {
        base.Update();
        if (m_IsTimingBossStage && AvatarTotalState != TotalStateOfAvatar.Dead)
        {
            DecideWhichStage();
        }
    }

    #region 登场与开始
    /// <summary> 播放登场演出，动画结束时由EnemyAnimEvent.FinishBossOnStage通知 </summary>
    public virtual void PlayOnstageShow()
    {
        BossStage = StageOfBoss.CutScene;
        PlayPerformanceAnim(OnStageShowStateName);
    }

    public virtual void OnStageAnimEnd()
    {
        OnEndPerformanceAnim();
        // OnEndPerformanceAnim runs first, so it has already finished by the time the room's
        // AfterBossStageAnimEnd is called.
        if (RelativeBossRoom)
        {
            RelativeBossRoom.AfterBossStageAnimEnd();
        }
    }

    /// <summary> 登场演出结束后，由Boss房间调用，Boss正式开始行动 </summary>
    public virtual void StartTheBoss()
    {
        // Without a linked room the behaviour-tree permission is left as it was, but the boss
        // still enters Stage01.
        if (RelativeBossRoom)
        {
            ToggleExeBTMainPartPermission(true, RelativeBossRoom.gameObject);
        }
        ConvertToStage01();
    }
    #endregion

    #region 阶段相关
    public void StartToTimeBossStage()
    {
        m_IsTimingBossStage = true;
    }

    public void StopTimingBossStage()
    {
        m_IsTimingBossStage = false;
    }

    /// <summary> 累计当前阶段的停留时间，子类在此之后根据各自条件决定阶段转换 </summary>
    public virtual void DecideWhichStage()
    {
        // Only Stage01 and Stage03 accumulate time; Stage02 and CutScene are not timed. At 60 fps
        // each call adds about 0.0167 s.
        switch (BossStage)
        {
            case StageOfBoss.Stage01:
                TimeInStage01 += Time.deltaTime;
                break;
            case StageOfBoss.Stage03:
                TimeInStage03 += Time.deltaTime;
                break;
        }
    }

    public virtual void ConvertToStage01()
    {
        BossStage = StageOfBoss.Stage01;
        TimeInStage01 = 0f;
    }

    public virtual void ConvertToStage02()
    {
        BossStage = StageOfBoss.Stage02;
    }

    public virtual void ConvertToStage03()
    {
        BossStage = StageOfBoss.Stage03;
        TimeInStage03 = 0f;
    }
    #endregion

    #region 击倒值相关
    public override void ShieldHurtTrigger()
    {
        base.ShieldHurtTrigger();
        // The shield lost by this hit is scaled by HitDownRateOfDmg; with a rate of 0.5, losing 40
        // shield adds 20 to the gauge.
        AddHitDownValue(m_LostShieldVThisTime * HitDownRateOfDmg);
    }

    public override void StructHurtTrigger()
    {
        base.StructHurtTrigger();
        AddHitDownValue(m_LostStrcutVThisTime * HitDownRateOfDmg);
    }

    /// <summary> 累计击倒值，满值时Boss被击倒一次并重新累计 </summary>
    protected virtual void AddHitDownValue(float value)
    {
        // Rejecting a non-positive maximum also keeps the bar ratio below from dividing by zero.
        if (value <= 0 || HitDownMaxValue <= 0 || AvatarTotalState == TotalStateOfAvatar.Dead)
        {
            return;
        }
        CurHitDownV += value;
        // Overflow is discarded. With a max of 100, a gauge at 90 plus 30 resets to 0 rather than
        // 20, and the bar then shows 0.
        if (CurHitDownV >= HitDownMaxValue)
        {
            CurHitDownV = 0f;
            AudioManager.AudioMngIns.PlayBossHitDownSFX(this);
        }
        if (MyBossHPBar)
        {
            MyBossHPBar.UpdateHitDownBar(CurHitDownV / HitDownMaxValue);
        }
    }
    #endregion

    #region 被击败相关
    public override void EnterDyingInLogic()
    {
        //Enemy的死亡流程会解除房间关联，先记下Boss房间
        BasicBossRoom bossRoom = RelativeBossRoom;
        // The stage becomes CutScene and timing stops before the Enemy death flow runs. The saved
        // room is notified only after that flow returns.
        BossStage = StageOfBoss.CutScene;
        m_IsTimingBossStage = false;
        base.EnterDyingInLogic();
        if (bossRoom)
        {
            bossRoom.OnBossBeDefeated();
        }
    }

    public override void OnEndDeath()
    {
        base.OnEndDeath();
        if (RelativeBossRoom)
        {
            RelativeBossRoom.AfterBossDeathAnimEnd();
        }
    }
    #endregion
}
