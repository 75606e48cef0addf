/*
 * Fires projectiles for a body-equipment ability action. CheckSpecificExtraCond decides whether
 * the action may run. ExecuteAction then launches a single projectile, a set or random number of
 * them on a timer, or a stream that lasts while the action state stays Running. Each launch takes
 * a projectile from a pool, places it at the launch point, picks its start direction, adjusts its
 * facing and render order, and can spawn a radar that gives the first target found to every
 * projectile that is not yet tracking. Projectiles from the current execution are kept in
 * SpawnedProList so suspension or failure can recycle them. The AAb fields hold rates that
 * DealPropRateByAAb computes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pixeye.Unity;
using Projectile;

public class AbActBodyEqLaunchPro : BodyEqAbAction {
    [Header("BodyEquipment发射发射物")]
    [Tooltip("发射方式")]
    public TypeOfLaunch LaunchType;
    [Tooltip("Pro Pre")]
    public GameObject TheProPre;
    [Tooltip("关联的发射点位")]
    public Transform AssignedLaunchPos;
    /// <summary>
    /// LaunchOnePro copies AssignedLaunchPos into this field on every launch and reads its
    /// position, so AssignedLaunchPos must be set before any launch.
    /// </summary>
    protected Transform LaunchPos;
    [Tooltip("发射物的初始朝向方式")]
    public TypeOfLaunchVec LaunchVecType;
    [Tooltip("指定的初始朝向")]
    public Vector3 AssignedOriVec;
    [Tooltip("是否做朝向偏移")]
    public bool IfDoAccuracyCheck;
    [Tooltip("发射物是否需要跟随装备")]
    public bool IfNeedProFollowBE;
    [Tooltip("发射物是否要根据玩家面向翻转")]
    public bool IfNeedFlipByPlayerToward;
    public RenderSortOfPro ProRenderSort;
    [Tooltip("是否和一个目标物体同步渲染层级")]
    public bool IfSyncRSortWithObj;
    [Tooltip("同步渲染层级方式")]
    public EffectAnimObj.TypeOfSyncWithObjSort SyncRSortType;

    [HideInInspector] //供被动效果抓取数据
    public BasicProjectile SpawnedPro;
    [Tooltip("行为Fail或中断时是否回收pro")]
    public bool IfDespawnProOnFailOrSusp;
    [Tooltip("能否被该act发射的Pro再次触发")]
    public bool CanBeTriggeredBySelfPro;

    [Foldout("特效/音效 相关", true)] 
    [Header("特效")]
    [Tooltip("发射时是否需要额外特效")]
    public GameObject LaunchEffectPre;
    [Tooltip("特效生成点位")]
    public Transform EffectPos;
    [Tooltip("特效遮挡方式")]
    public RenderSortOfPro EffectSortType;
    [Tooltip("与发射物同层级时是否遮挡发射物")]
    public bool CoverProIfInSameLayer;
    [Header("音效")]
    [Tooltip("发射时的音效")]
    public GameObject LaunchSFXPre;

    [Foldout("特效/音效 相关", false)]    
    [HideInInspector]
    public int TestIndex;

    [Foldout("oneByone 间隔时间", true)] 
    [Tooltip("一个接一个的间隔时间")]
    public float OneByOneBreakTime;
    [Tooltip("是否随机间隔时间")]
    public bool IfRandomBreakTime;
    [Tooltip("最小间隔时间")]
    public float MinBreakTime;
    [Foldout("oneByone 间隔时间", false)] 
    [Tooltip("最大间隔时间")]
    public float MaxBreakTime;

    [Tooltip("是否随机目标个数")]
    public bool IfRandomLaunchNum;

    [Foldout("oneByone 目标个数", true)] 
    [Tooltip("目标发射个数")]
    public int TargetLaunchNum = 1;
    [Tooltip("")]
    public int TargetMinLaunchNum = 1;
    [Foldout("oneByone 目标个数", false)] 
    [Tooltip("")]
    public int TargetMaxLaunchNum = 2;

    [Foldout("oneByone Pro大小", true)]
    [Tooltip("是否随机Pro的缩放")]
    public bool IfRandomProSize;
    [Tooltip("")]
    public float MinProSize = 1.0f;
    [Tooltip("")]
    public float MaxProSize = 1.0f;

    /// <summary>
    /// These handles are kept so that a new execution, a suspension or a failure can stop a launch
    /// loop that is still running.
    /// </summary>
    protected Coroutine LaunchCoro_UntilNum;
    protected Coroutine LaunchCoro_UntilFail;

    [HideInInspector]
    public float DmgRateByAAb = 1.0f;
    [HideInInspector]
    public float ProSpdRateByAAb = 1.0f;
    [HideInInspector]
    public float CritChanceByAAb;
    [HideInInspector]
    public float HitBackRateByAAb = 1.0f;

    [Foldout("发射物跟踪效果", true)]
    [Tooltip("是否自动选择目标跟踪")]
    public bool IfAutoTrack;
    [Tooltip("选择跟踪目标的radar")]
    public GameObject TrackRadarPre;
    protected RadarDetecter SpawnedTrackRadar;
    [Tooltip("搜寻层级")]
    public LayerMask SearchLayerM;

    /// <summary>
    /// Persists between launches. Under DefaultHorizontal, a facing other than Left or Right leaves
    /// the previous direction in place.
    /// </summary>
    protected Vector3 ProOriVec = Vector3.right;
    [Tooltip("发射初始角度偏移量")]
    public float OffsetAngle = 10f;
    [Tooltip("跟踪的转向速度(角度)")]
    public float TrackRotSpd = 120f;
    [Tooltip("搜寻半径")]
    public float SearchRadius = 10f;

    [Foldout("发射物跟踪效果", false)]
    [Tooltip("发射物启用跟踪的延迟时间")]
    public float DelayTimeForTrack = 0.1f;

    /// <summary>
    /// Cleared at the start of every ExecuteAction, so tracking and recycling only reach
    /// projectiles from the current execution.
    /// </summary>
    public List<BasicProjectile> SpawnedProList=new List<BasicProjectile>(); 

    /// <summary>
    /// Fails with no projectile prefab or no linked body equipment. ByIndiePartToward also needs
    /// IndiePartObj, because LaunchOnePro reads its CurTowardVec. With a linked passive ability,
    /// the projectile behind the trigger is looked up by trigger type. If this same action launched
    /// it and CanBeTriggeredBySelfPro is false, the action is refused, so its own projectiles
    /// cannot keep re-triggering it.
    /// </summary>
    protected override bool CheckSpecificExtraCond() {
        bool ifExecutable = false;
        if(TheProPre) {
            //发射物需要与BE关联
            if(!RelativeBodyEq) { return false; }

            ifExecutable = true; //执行条件通过两个否定语句得到
            switch(LaunchVecType) {
                case TypeOfLaunchVec.ByIndiePartToward:
                    if(!RelativeBodyEq.IndiePartObj) { ifExecutable = false; }
                    break;
            }


            //参考相性
            if(RelativePAb) {
                // Stays null for any other trigger type, and then the self-trigger check is
                // skipped.
                BasicProjectile triggerPro = null;
                switch(RelativePAb.TriggerActionType) {
                    case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                    case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAandO:
                    case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProEliPro:
                    case BasicPassiveAbility.TypeOfTriggerAction.OnProRecycle:
                        triggerPro = ProWhichHitTarget;
                        break;
                    case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva:
                        triggerPro = AvaOwnerAtked.ProHurtMeThisTime;
                        break;
                }

                if(!CanBeTriggeredBySelfPro && triggerPro) {
                    if(triggerPro.RelaPAbLaunchAct == this) {
                        ifExecutable = false;
                    }
                }
            }

        }
        return ifExecutable;
    }

    /// <summary>
    /// Stopping both old coroutines first keeps two launch loops from running at once when the
    /// action is executed again mid-burst.
    /// </summary>
    protected override void ExecuteAction() {
        if(LaunchCoro_UntilNum != null) {
            StopCoroutine(LaunchCoro_UntilNum);
        }
        if(LaunchCoro_UntilFail != null) {
            StopCoroutine(LaunchCoro_UntilFail);
        }

        SpawnedPro = null;
        SpawnedProList.Clear();
        switch(LaunchType) {
            // Only the coroutine modes set the state to Running. JustOne launches at once and
            // leaves the state as it is.
            case TypeOfLaunch.JustOne:
                LaunchOnePro();
                break;
            case TypeOfLaunch.OneByOneUntilNum:
                LaunchCoro_UntilNum = StartCoroutine(BreakSpawnTargetNumPro());
                break;
            case TypeOfLaunch.OneByOneUntilActFailByOutside:
                LaunchCoro_UntilFail = StartCoroutine(KeepBreakSpawnPro());
                break;
        }
    }

    protected virtual void LaunchOnePro() {

        if(LaunchEffectPre && EffectPos) {
            EffectAnimObj launchEffect_script = EffectPool.Spawn(LaunchEffectPre).GetComponent<EffectAnimObj>();
            launchEffect_script.transform.position = EffectPos.position;

            // For example, with an owner sorting order of 10 and CoverOwner, the effect gets 13
            // when CoverProIfInSameLayer is true and 11 when it is false, while the projectile
            // gets 12, so the effect is drawn above or below it. UnderOwner gives 9 or 7 against
            // the projectile's 8. OnGround ignores coverIndex.
            int coverIndex = CoverProIfInSameLayer ? 1 : -1; //分配遮挡值的调整
            switch(EffectSortType) {
                case RenderSortOfPro.CoverOwner:
                    launchEffect_script.AssignSpriteRenderSort(RelativeBodyEq.BaseSprite.sortingOrder + 2 + coverIndex);
                    break;
                case RenderSortOfPro.OnGround:
                    launchEffect_script.AssignSpriteRenderSort(0);
                    break;
                case RenderSortOfPro.UnderOwner:
                    launchEffect_script.AssignSpriteRenderSort(RelativeBodyEq.BaseSprite.sortingOrder - 2 + coverIndex);
                    break;
            }
        }
        
        //当前项目中一个Act可以同时发射多个pro
        Transform SpawnedPro_tra = ProPool.Spawn(TheProPre);
        SpawnedPro = SpawnedPro_tra.GetComponent<BasicProjectile>();
        SpawnedPro.InitDataByBodyEquip(RelativeBodyEq, this);
        SpawnedProList.Add(SpawnedPro); //添加到List中

        LaunchPos = AssignedLaunchPos;
        SpawnedPro_tra.position = LaunchPos.position;

        if(LaunchSFXPre) {
            AudioManager.PlaySoundEffect(LaunchSFXPre, LaunchPos.position);
        }
        
        //根据调整量，调整发射物朝向
        switch(LaunchVecType) {
            case TypeOfLaunchVec.DefaultByBE:
                // Each case reads a different source on the body equipment or its player. The
                // chosen vector goes through GeneralCorrectProVec before the optional accuracy
                // offset, and both use the same ProOriVec.
                ProOriVec = RelativeBodyEq.CurLaunchProVec;
                break;
            case TypeOfLaunchVec.ByCursorVec:
                ProOriVec = RelativeBodyEq.RelativePlayer.AimTargetDir;
                break;
            case TypeOfLaunchVec.DefaultHorizontal:
                switch(RelativeBodyEq.RelativeAvatar.CharaToward) {
                    case BasicAvatar.CharacterToward.Left:
                        ProOriVec = Vector3.left;
                        break;
                    case BasicAvatar.CharacterToward.Right:
                        ProOriVec = Vector3.right;
                        break;
                }
                break;
            case TypeOfLaunchVec.ByAssignedVec:
                ProOriVec = AssignedOriVec;
                break;
            case TypeOfLaunchVec.ByIndiePartToward:
                ProOriVec = RelativeBodyEq.IndiePartObj.CurTowardVec;
                break;
        }
        RelativeBodyEq.GeneralCorrectProVec(SpawnedPro, ProOriVec);

        if(IfDoAccuracyCheck) {
            RelativeBodyEq.GeneralAccuracyCheck(SpawnedPro, ProOriVec, OffsetAngle);
        }

        if(IfNeedProFollowBE) {
            // The projectile follows the launch point transform, not the equipment itself.
            SpawnedPro.StartFollowTargetTrans(LaunchPos);
        }

        if(IfNeedFlipByPlayerToward) {
            switch(RelativeBodyEq.RelativeAvatar.CharaToward) {
                case BasicAvatar.CharacterToward.Left:
                    SpawnedPro.FlipProByYAxis(-1);
                    break;
                case BasicAvatar.CharacterToward.Right:
                    SpawnedPro.FlipProByYAxis(1);
                    break;
            }
        }

        // CoverOwner keeps the owner's order plus 2, UnderOwner uses minus 2, and OnGround uses 0.
        // Syncing with the equipment is called afterwards, so it is applied last.
        int renderLayerIndex = RelativeBodyEq.BaseSprite.sortingOrder + 2;
        switch(ProRenderSort) {
            case RenderSortOfPro.CoverOwner:
                break;
            case RenderSortOfPro.UnderOwner:
                renderLayerIndex = RelativeBodyEq.BaseSprite.sortingOrder - 2;
                break;
            case RenderSortOfPro.OnGround:
                renderLayerIndex = 0;
                break;
        }
        SpawnedPro.ChangeRenderSortIndex(renderLayerIndex); //修改渲染层级
        if(IfSyncRSortWithObj) {
            SpawnedPro.SyncRenderSortWithTargetObj(RelativeBodyEq, SyncRSortType);
        }
        // Runs after every single launch. In the one-by-one modes, auto-tracking therefore spawns
        // one radar per projectile.
        AfterAllProLaunched();
    }

    /// <summary>
    /// The count is drawn once per run. Each pass launches and then waits, so the coroutine ends
    /// one interval after the last projectile.
    /// </summary>
    protected IEnumerator BreakSpawnTargetNumPro() {
        AbActionState = StateOfAbAction.Running;

        int switchIndex = 0;
        int launchNum = IfRandomLaunchNum ? Random.Range(TargetMinLaunchNum, TargetMaxLaunchNum + 1) : TargetLaunchNum;
        while(switchIndex < launchNum) {
            GeneralOneByOneLaunchFunc();
            yield return new WaitForSeconds(OneByOneBreakTime);
            switchIndex++;
        }
    }

    /// <summary>
    /// The state is checked only after each wait. Once GeneralFuncOnFailOrSusp sets ReadyOrFinished
    /// and stops this coroutine, no further projectile is fired.
    /// </summary>
    protected IEnumerator KeepBreakSpawnPro() {
        AbActionState = StateOfAbAction.Running;

        while(AbActionState == StateOfAbAction.Running) {
            GeneralOneByOneLaunchFunc();
            yield return new WaitForSeconds(OneByOneBreakTime);
        }
    }

    /// <summary>
    /// Called right after LaunchOnePro, so it scales only the projectile just spawned.
    /// </summary>
    protected void RandomProSize() {
        if(!SpawnedPro) { return; }

        float randomSize = Random.Range(MinProSize, MaxProSize);
        SpawnedPro.transform.localScale = Vector3.one * randomSize;
    }

    protected void GeneralOneByOneLaunchFunc() {
        LaunchOnePro();//每个间隔时间发射一个pro
        if(IfRandomProSize) {
            RandomProSize();
        }
        if(IfRandomBreakTime) {
            OneByOneBreakTime = Random.Range(MinBreakTime, MaxBreakTime);
        }
    }

    public override void SuspendAction() {
        GeneralFuncOnFailOrSusp();
    }

    public override void FailureAction() {
        GeneralFuncOnFailOrSusp();
    }

    /// <summary>
    /// The state is reset before the coroutines are stopped. Despawning is optional, so projectiles
    /// can outlive a suspended or failed action.
    /// </summary>
    protected void GeneralFuncOnFailOrSusp() {
        AbActionState = StateOfAbAction.ReadyOrFinished;
        if(LaunchCoro_UntilNum != null) {
            StopCoroutine(LaunchCoro_UntilNum);
        }
        if(LaunchCoro_UntilFail != null) {
            StopCoroutine(LaunchCoro_UntilFail);
        }
        if(IfDespawnProOnFailOrSusp) {
            RecycleSpawnedPro();
        }
    }

    /// <summary>
    /// Ends every tracked projectile as a natural end, then drops all references so the next launch
    /// starts with an empty list.
    /// </summary>
    protected void RecycleSpawnedPro() {
        for(int switchIndex=0; switchIndex< SpawnedProList.Count; switchIndex++) {
            SpawnedProList[switchIndex].EnterTheEndOfPro(BasicProjectile.TypeOfProEndLife.Naturally);
        }
        SpawnedProList.Clear();
        SpawnedPro = null;
    }

    //计算AAb更改后的值(注意，加值减值对应不同类型)
    protected float DealPropRateByAAb(TypeOfPropRateByAAb type, CalcuTypeOfPropRateByAAb calcuType, float rate) {
        if(rate < 0) { rate = 0; }
        float tempResult = 1;
        switch(type) {
            case TypeOfPropRateByAAb.Increase:
                switch(calcuType) {
                    case CalcuTypeOfPropRateByAAb.ByMulti:
                        tempResult = 1 + rate;
                        break;
                    case CalcuTypeOfPropRateByAAb.ByPlus:
                        tempResult = rate;
                        break;
                }
                break;
            case TypeOfPropRateByAAb.Reduce:
                switch(calcuType) {
                    case CalcuTypeOfPropRateByAAb.ByMulti:
                        tempResult = 1 - rate;
                        break;
                    case CalcuTypeOfPropRateByAAb.ByPlus:
                        tempResult = -rate;
                        break;
                }
                break;
        }
        return tempResult;
    }

    protected enum CalcuTypeOfPropRateByAAb {
        ByMulti,
        ByPlus
    }

    /// <summary>
    /// Each call replaces the previous value instead of stacking on it.
    /// </summary>
    public void UpdateDmgRateByAAb(TypeOfPropRateByAAb type, float dmgRate) {
        DmgRateByAAb = DealPropRateByAAb(type, CalcuTypeOfPropRateByAAb.ByMulti, dmgRate);
    }

    public void UpdateProSpdRateByAAb(TypeOfPropRateByAAb type, float spdRate) {
        ProSpdRateByAAb = DealPropRateByAAb(type, CalcuTypeOfPropRateByAAb.ByMulti, spdRate);
    }

    /// <summary>
    /// Uses ByPlus, so the stored crit value is a signed amount to add, while the other three rates
    /// are multipliers.
    /// </summary>
    public void UpdateCritChanceByAAb(TypeOfPropRateByAAb type, float critChance) {
        CritChanceByAAb = DealPropRateByAAb(type, CalcuTypeOfPropRateByAAb.ByPlus, critChance);
    }

    public void UpdateHitBackRateByAAb(TypeOfPropRateByAAb type, float hitbackRate) {
        HitBackRateByAAb = DealPropRateByAAb(type, CalcuTypeOfPropRateByAAb.ByMulti, hitbackRate);
    }

    protected virtual void AfterAllProLaunched() {
        if(IfAutoTrack) {
            SpawnRadarToSearchTrackObj();
        }
    }

    /// <summary>
    /// Returns with no radar when the prefab is missing or has no RadarDetecter. Existing handlers
    /// are cleared before new ones are subscribed, so handlers from an earlier use of the pooled
    /// instance do not fire again. The radar starts at the latest projectile's position and
    /// despawns itself through its search-end event.
    /// </summary>
    protected void SpawnRadarToSearchTrackObj() {
        if(!TrackRadarPre) { return; }
        if(!TrackRadarPre.GetComponent<RadarDetecter>()) { return; }

        Transform spawnedRadarTra = GPComponentPool.Spawn(TrackRadarPre);
        SpawnedTrackRadar = spawnedRadarTra.GetComponent<RadarDetecter>();
        SpawnedTrackRadar.ClearMyEvent();
        SpawnedTrackRadar.UpdateTargetEvent += RecieveSearchedTrackAva;
        SpawnedTrackRadar.OnSearchEndExtraEvent += DespawnMyRadar;

        SpawnedTrackRadar.transform.position = SpawnedPro.transform.position;

        SpawnedTrackRadar.AssignSearchData(SearchLayerM, SearchRadius, 1);
        SpawnedTrackRadar.StartSearchingTarget();
    }

    /// <summary>
    /// Uses only the first target in the list and gives it to every listed projectile that has no
    /// track target yet. Projectiles that are already tracking keep their target, and an empty
    /// result changes nothing.
    /// </summary>
    protected void RecieveSearchedTrackAva(List<GameObject> targetList, List<float> disList) {
        if(targetList.Count == 0) { return; }

        for(int switchIndex = 0; switchIndex < SpawnedProList.Count; switchIndex++) {
            if(!SpawnedProList[switchIndex].CurTrackObj) {
                SpawnedProList[switchIndex].AssignTrackData(targetList[0].transform, TrackRotSpd, DelayTimeForTrack);
            }
        }
    }

    /// <summary>
    /// Searching is stopped before the radar despawns itself.
    /// </summary>
    protected void DespawnMyRadar(RadarDetecter radarToDespawn) {
        radarToDespawn.StopSearchingTarget();
        radarToDespawn.DespawnSelf();
    }

    /// <summary>
    /// OneByOneUntilActFailByOutside keeps firing until SuspendAction or FailureAction, or anything
    /// else, moves the state out of Running.
    /// </summary>
    public enum TypeOfLaunch { JustOne, OneByOneUntilNum, OneByOneUntilActFailByOutside }
    public enum TypeOfLaunchVec { DefaultByBE, ByCursorVec, DefaultHorizontal, ByAssignedVec, ByIndiePartToward }
    public enum RenderSortOfPro { CoverOwner, UnderOwner, OnGround }
    public enum TypeOfPropRateByAAb { Increase, Reduce }
}
