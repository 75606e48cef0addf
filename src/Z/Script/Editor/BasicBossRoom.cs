using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BehaviorDesigner.Runtime;

public class BasicBossRoom : DungeonRoom
{
    /// <summary>
    /// Prefab spawned at BossSpawnTrans when the player first enters; it must carry a BasicBoss
    /// component, because SpawnTheBoss reads it with GetComponent and uses the result straight
    /// away.
    /// </summary>
    [Header("Boss房间相关"),Tooltip("该Boss房默认Boss预制体")]
    public GameObject BossPrefab;
    
    [Tooltip("Boss初始位置")]
    public Transform BossSpawnTrans;

    [HideInInspector]
    public BasicBoss CurMainBoss;
    
    /// <summary>
    /// Set in OnBossBeDefeated and reset in InitWhenSpawned; together with IsCleared it stops the
    /// boss from spawning again when the player re-enters.
    /// </summary>
    [HideInInspector]
    public bool HasDefeatedBoss;

    [Header("Boss镜头相关"),Tooltip("Boss登场前的等待时间")]
    public float WaitingTime = 1.25f;

    [Tooltip("Boss登场时，镜头移动时间")]
    public float BossStageShowCamMoveTime = 1.25f;

    [Tooltip("Boss被击败时，镜头移动时间")]
    public float BossDeathCamMoveTime = 0.75f;
    
    
    protected override void OnSpawned()
    {
        base.OnSpawned();
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
    }

    protected override void InitWhenSpawned()
    {
        base.InitWhenSpawned();

        // Clamps the pan time to the range 1.0 to 2.5 seconds, since the later waits are derived
        // from it: 0.5 becomes 1.0 and 3.0 becomes 2.5.
        if(BossStageShowCamMoveTime<1.0f)
        {
            BossStageShowCamMoveTime = 1.0f;
        }
        if(BossStageShowCamMoveTime>2.5f)
        {
            BossStageShowCamMoveTime = 2.5f;
        }

        HasDefeatedBoss = false;
    }

    

    public override void InitRoomData()
    {
        base.InitRoomData();
    }
    
    #region Boss登场相关

    public virtual void SpawnTheBoss()
    {
        // The spawned boss is linked back to this room in two ways, as its enemy room and as
        // RelativeBossRoom, before its components are activated.
        CurMainBoss = MetalMindGameManager.GMInstance.GenerateEnermyByPrefab(BossPrefab,BossSpawnTrans.position).GetComponent<BasicBoss>();

        CurMainBoss.AssignEnemyRelatedRoom(this);

        CurMainBoss.RelativeBossRoom = this;

        CurMainBoss.ActiveComponent();
    }

    public virtual void UpdateCurData()
    {
        
    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();

        // Runs the entrance only while the room is neither cleared nor won.
        if(!IsCleared&&!HasDefeatedBoss)
        {
            SpawnTheBoss();

            UIManager.UIMInstance.LeaveCurUIModule();

            CurMainBoss.ActiveAndGetReady();

            CurMainBoss.ForceToGetAvaAsTarget(MetalMindGameManager.PlayerSc);

            // Both the boss's main behaviour tree and the player's actions are locked, with this
            // room's gameObject passed as the source of the toggle; player actions are unlocked
            // with the same object in OnBossStageEnd.
            CurMainBoss.ToggleExeBTMainPartPermission(false,this.gameObject);

            MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false,this.gameObject);
            
            StartCoroutine(BeginBossOnStageShow());
        }
        
    }

    protected IEnumerator BeginBossOnStageShow()
    {
        yield return new WaitForSeconds(WaitingTime);

        // After WaitingTime, camera following stops so the camera can pan to the boss over
        // BossStageShowCamMoveTime.
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false,this.gameObject);
        
        MetalMindGameManager.GMInstance.MainCamControl.MoveToAssignedPos(CurMainBoss.transform.position,BossStageShowCamMoveTime);

        StartCoroutine(BossOnStage());
    }

    protected virtual IEnumerator BossOnStage()
    {
        // Waits the pan time plus 0.8 seconds so the camera arrives and holds before the entrance
        // animation; with the default 1.25 this is 2.05 seconds.
        yield return new WaitForSeconds(BossStageShowCamMoveTime+0.8f);

        //Boss进场动画播放完成时执行OnBossStageEnd
        CurMainBoss.PlayOnstageShow();
    }
    
    //通过Boss的动画事件进行调用
    public virtual void AfterBossStageAnimEnd()
    {
        // Runs the end-of-entrance sequence as a coroutine, so the waits inside it can be used.
        StartCoroutine(OnBossStageEnd());
    }

    protected IEnumerator OnBossStageEnd()
    {
        BattleInfoShowMng.BIMInstance.SpawnBossHPBar(CurMainBoss);

        yield return new WaitForSeconds(0.8f);

        // The return pan takes 0.4 of the entrance pan time (1.25 gives 0.5 seconds), and the next
        // wait adds 0.15 seconds so the pan finishes before control and following come back.
        MetalMindGameManager.GMInstance.MainCamControl.ReturnToPlayerPos(BossStageShowCamMoveTime*0.4f);

        yield return new WaitForSeconds(BossStageShowCamMoveTime*0.4f+0.15f);

        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true,this.gameObject);

        MetalMindGameManager.GMInstance.ToggleCameraFollow(true,this.gameObject);

        yield return new WaitForSeconds(0.25f);

        // The boss starts its fight only 0.25 seconds after the player has control again.
        CurMainBoss.StartTheBoss();
    }

    #endregion

    #region Boss被击败相关

    public virtual void OnBossBeDefeated()
    {
        // Marked before the room is cleared, so a later entry does not start a second entrance.
        HasDefeatedBoss = true;

        BattleInfoShowMng.BIMInstance.HideBossHPBar(CurMainBoss);

        LookAtDefeatedBoss();

        ClearThisRoom();
    }

    protected virtual void LookAtDefeatedBoss()
    {
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false,this.gameObject);

        MetalMindGameManager.GMInstance.ToggleCameraFollow(false,this.gameObject);
        
        // Pans to the boss's position at the moment of defeat.
        MetalMindGameManager.GMInstance.MainCamControl.MoveToAssignedPos(CurMainBoss.transform.position,BossDeathCamMoveTime);
    }

    public virtual void AfterBossDeathAnimEnd()
    {
        StartCoroutine(DelayCamLookAtPlayer());
    }

    protected virtual IEnumerator DelayCamLookAtPlayer()
    {
        // Holds on the defeated boss for one second, then gives back control and following, and
        // returns the camera over 1.3 seconds.
        yield return new WaitForSeconds(1.0f);

        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true,this.gameObject);

        MetalMindGameManager.GMInstance.ToggleCameraFollow(true,this.gameObject);

        MetalMindGameManager.GMInstance.MainCamControl.ReturnToPlayerPos(1.3f);
    }

    #endregion

    #region 其他处理

    public override void OnPlayFailedInTheRoom()
    {
        base.OnPlayFailedInTheRoom();

        // Removes the boss HP bar when the player fails inside this room.
        BattleInfoShowMng.BIMInstance.HideBossHPBar(CurMainBoss);
    }

    #endregion
}
