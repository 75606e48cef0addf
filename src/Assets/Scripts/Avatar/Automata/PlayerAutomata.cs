/*
 * Runs a pooled drone avatar owned by a player: it binds to whatever summoned it, runs a call-out,
 * idle and call-back state machine, and attacks targets found by its radar. OnSpawned resets the
 * state to Inactived and subscribes to the radar, then InitAutomata links the owner fields, clamps
 * the lifetime, instances local passives and initialises the move and attack actions. AMCalledOut
 * reaches Idle either directly or through OnCalledOutEnd. Each frame Update calls OnLifeTime,
 * which counts lifetime toward AMCalledBack and starts periodic radar searches whose results come
 * back through GetTargetAndStartAim. OnCalledBackEnd then releases the passives, despawns the
 * drone and clears every owner link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Projectile;
using Random = UnityEngine.Random;

public class PlayerAutomata : BehavAvatar
{
    // ------枚举------
    // 居于头顶的无人机总类：虚拟&实体
    public enum TotalClassOfAutomata
    {
        Virtual,
        Entity
    }

    // 召唤指定无人机（出生点）的来源
    public enum TypeOfSummoner
    {
        None,
        AbAction,
        BEAAb,
        Avatar
    }

    // 无人机阵营标签
    public enum TagOfCamp
    {
        Neutral,
        Player,
        Enermy
    }

    // 无人机召回的方式
    public enum TypeOfCallBack
    {
        /// <summary>
        /// OnLifeTime counts time only for ByTime; a Mechanical drone is never timed out there and
        /// leaves only when AMCalledBack is called some other way, such as from
        /// OnOwnerEnterNewRoom.
        /// </summary>
        ByTime,
        Mechanical
    }

    // 无人机角色面向
    public enum FaceOfHorizon
    {
        Right,
        Left
    }

    // 无人机当前总状态
    public enum TotalStateOfAM
    {
        /// <summary>
        /// Inactived is set on spawn and after call-back ends, InCallOut during call-out, Idle
        /// after OnCalledOutEnd and InCallBack from AMCalledBack; lifetime and searching advance
        /// only in Idle or Working.
        /// </summary>
        Inactived,
        InCallOut,
        Idle,
        Working,
        InCallBack
    }

    // 无人机当前若出生时能够自动更改坐标到某处的设定
    public enum ActOfPosSet
    {
        NotEffect,
        AtPlayerPos
    }


    //------组件相关-----
    [Header("Automata相关")] [Tooltip("无人机总分类")]
    public TotalClassOfAutomata AmTotalClass;
    [HideInInspector] public TypeOfSummoner SummonerType; // 生成者类型：可能由主动抵消生成，亦可能是装备
    protected AutomataManager m_MyManager; //控制器
    public SpriteRenderer MySprite;
    public Animator AmAnimator;
    [HideInInspector] public AnimatorStateInfo AmAnimStateInfo;
    public TagOfCamp CampTag; //阵营划分
    public TypeOfCallBack CallBackType; // 召回类型：时间召回or机制召回

    /// <summary>
    /// CorrectPropertyValue clamps this into [3, 300] during InitAutomata: 1 becomes 3, 500 becomes
    /// 300, 20 stays 20.
    /// </summary>
    [Tooltip("无人机持续时间")] public float AutomataLastTime;  //无人机存活时间
    protected float AmLastTimeLowerLim = 3; // 无人机限制时间下限
    protected float AmLastTimeUpperLim = 300; //无人机限制时间上限
    [Tooltip("当主人进入新房间，无人机是否回收")]
    public bool IfCallBackWhenOwnerEnterNewRoom;

    /// <summary>
    /// Accumulated by OnLifeTime and reset to zero in OnDespawned, so a pooled drone starts each
    /// life with a fresh count.
    /// </summary>
    protected float m_AmPassedTime; //无人机已存活时间

    // -----生成者与主人相关-----
    [HideInInspector] public GameObject Summoner; // 无人机生成者
    [HideInInspector] public AbActSummonAm RelativeAbAct; //无人机主动抵消出生器
    [HideInInspector] public BasicBEActiveAb RelativeBEAAb; //角色面板装备抵消发动器
    [HideInInspector] public BasicAvatar RelativeAvatar; //无人机针对角色
    [HideInInspector] public Player RelativePlayer; //无人机针对玩家

    // -----攻击相关/索敌相关-----
    [HideInInspector] public GameObject MyTargetObj; //跟踪目标
    [HideInInspector] public Enemy CurTargetEnermy; //跟踪目标敌人对象
    protected Vector3 CurAimTargetVec;

    //------状态机-----
    // 是否自动触发过一轮目标是否搜敌
    [HideInInspector] public bool SearchedTargetFlag;

    // ------位置/面向/移动-----
    protected float m_DisBtwOwner; //无人机到召唤者的距离的理论绝对值
    protected float m_SqrDisBtwOwner; // 召唤者到无人机的平方距离
    /// <summary>
    /// AdjustToSummonerVec stores the raw offset from drone to summoner each frame without
    /// normalising it, so its length equals the distance.
    /// </summary>
    protected Vector3 m_ToSummonerVec; // 由无人机到召唤者的单位化方向向量
    protected Vector3 m_ForwardVec; //无人机朝向向量
    protected Vector3 m_ToTargetVec; // 由无人机到目标的单位化方向向量
    protected Vector3 m_GuideVec; //无人机当前向量方向

    protected float m_DisBtwTarget; //无人机到目标敌人的距离，绝对值
    //--------搜敌跟踪相关---------
    [Tooltip("是否可自我搜敌")] public bool IfSearchTargetBySelf; // 若无人机可以自我搜敌，则提前给出搜敌组件
    /// <summary>
    /// OnSpawned subscribes GetTargetAndStartAim to this radar's UpdateTargetEvent;
    /// SelfSearchTarget calls it without a null check, so it must be assigned whenever
    /// IfSearchTargetBySelf is set.
    /// </summary>
    [Tooltip("搜敌作用组件")]public RadarDetecter Radar; //Radar的控制器；用于发布搜敌命令，以及接受搜敌信息
    protected bool m_ActionSearchReqFlag; // 收到搜索命令

    protected int SearchRequestCount;

    //------攻击相关------
    [Tooltip("无人机的移动事件")]public BasicAutomataMoveAction MovementAction; 
    [Tooltip("无人机的攻击事件")]public BasicAutomataAtkAction AtkAction;

    // ------召唤我方效果-----
    [Tooltip("无人机是否有召唤动画")] public bool IfHasCallAnim = true;

    // ------无人机动画事件相关------
    protected bool m_hasAssignAnimEvent;
    // -------行为属性-------
    public TotalStateOfAM AMTotalState;
    [HideInInspector] public FaceOfHorizon HorizonFace; // 无人机面对方向
    protected SpawnPool m_AbPool; // 本地PAb池子
    [Tooltip("初始本地被动List")]public List<BasicPassiveAbility> LocPAbPreList; // 无人机携带的本地被动列表
    /// <summary>
    /// Every instanced local passive goes into this list; the four lists below hold subsets sorted
    /// by trigger type for dispatch, and ClearAllLocalTPAbList empties all five together.
    /// </summary>
    protected List<BasicPassiveAbility> AllLocalTPAbList = new List<BasicPassiveAbility>();
    protected List<BasicPassiveAbility> OnAtkLocPAbList = new List<BasicPassiveAbility>();
    protected List<BasicPassiveAbility> OnProHitAvaLocPAbList = new List<BasicPassiveAbility>();
    protected List<BasicPassiveAbility> OnProHitAandOLocPAbList = new List<BasicPassiveAbility>();
    protected List<BasicPassiveAbility> OnKillEnermyLocPAbList = new List<BasicPassiveAbility>();
    [Tooltip("生成的本地被动挂载点")]public Transform LocPAbSpawnTrans;
    // 一些起始位置设定
    public ActOfPosSet PosSetAct; //位置特别设置
    /// <summary>
    /// GetTargetAndStartAim replaces these with the radar's own list objects, so they share
    /// references with the radar rather than holding copies.
    /// </summary>
    protected List<GameObject> TargetList = new List<GameObject>();
    protected List<float> TargetDisList = new List<float>();

    /// <summary>
    /// Seconds between self searches while Idle; zero or a negative value starts a search on every
    /// Idle frame, because the accumulated time is then always at least the interval.
    /// </summary>
    public float SearchEnerBreakTime; //搜敌的时间间隔

    /// <summary>
    /// OnCallSpecialAction picks entries by index; SuspendWorking and AMCalledBack also suspend or
    /// end every entry.
    /// </summary>
    [Tooltip("用于动画事件中触发的特殊事件")]public List<BasicAutomataAction> SpecialActionsList = new List<BasicAutomataAction>();
    protected float m_passedSearchTime;

    //---------地图-----
    public AutomataManager GetManager()
    {
        return m_MyManager;
    }

    /// <summary>
    /// Runs on each pool spawn, so it must leave a reused drone ready for a new InitAutomata.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();
        ClassType = TypeOfClass.Automata;
        // 挂载动画事件
        if (!m_hasAssignAnimEvent)
        {
            m_hasAssignAnimEvent = true;
        }

        // Starting Inactived keeps OnLifeTime idle until the call-out completes.
        AMTotalState = TotalStateOfAM.Inactived;

        if (IfSearchTargetBySelf && Radar)
        {
            // Clearing the radar's event before += matters because += alone would add one more
            // copy of the handler on every respawn of a pooled drone.
            Radar.ClearMyEvent();
            Radar.UpdateTargetEvent += GetTargetAndStartAim;
        }
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        m_AmPassedTime = 0;
    }

    /// <summary>
    /// Clears all owner links and re-fetches the animator, rigidbody and buff group so that no
    /// reference from an earlier life survives reuse.
    /// </summary>
    protected override void OriginalInitAvatar()
    {
        // 基本数据初始化
        Summoner = null;
        RelativeAbAct = null;
        RelativeBEAAb = null;
        RelativeAvatar = null;
        RelativePlayer = null;
        AvatarAnim = BaseSprite.GetComponent<Animator>();
        if (ClassType == TypeOfClass.Enemy)
        {
            BaseSpriteCR = BaseSprite.GetComponent<SpriteCustomRender>();
        }

        m_rigid = GetComponent<Rigidbody>();
        CharaToward = CharacterToward.Right;
        MyBuffGroupParent = transform.Find("BuffGroup");
        InitSelfCollDetecter();

        if (BasePoint)
        {
            var detecter = BasePoint.GetComponent<AvaSelfCollDetecter>();
            if (detecter)
            {
                detecter.InitData(this);
            }
        }

        // The shared buff prefabs come from the BuffPrefabBase singleton, so it must exist before
        // this runs.
        GeneralInvincibleBuffPre = BuffPrefabBase.Instance.InvincibleBuffPre;
        GeneralBehavLimBuffPre = BuffPrefabBase.Instance.HitBackBehavLimBuffPre;
        GeneralUnstoppableBuffPre = BuffPrefabBase.Instance.UnStoppableBuffPre;
        GeneralIgnoreFMBuffPre = BuffPrefabBase.Instance.IgnoreForceMoveBuffPre;
    }

    /// <summary>
    /// The base avatar and property data are set up first and the lifetime is clamped before any
    /// owner link is made. If T matches none of the four branches, no owner field is set here, and
    /// the later RelativePlayer.AMManager read depends on RelativePlayer already being set.
    /// </summary>
    public virtual void InitAutomata<T>(T summoner)
    {
        InitAvatar();
        PreInitPropertyData();
        CorrectPropertyValue();

        // The branch is chosen from the generic argument T at the call site, not the runtime type
        // of summoner; IsSubclassOf lets derived types of each base match too.
        if (typeof(T) == typeof(AbActSummonAm) || typeof(T).IsSubclassOf(typeof(AbActSummonAm)))
        {
            SummonerType = TypeOfSummoner.AbAction;
            Summoner = (summoner as AbActSummonAm).gameObject;
            RelativeAbAct = Summoner.GetComponent<AbActSummonAm>();

            // The BEAAb link is copied only when the summoning ability is a body-equipment active
            // ability.
            if (RelativeAbAct.RelativeAb.AbilityTotalType == BasicAbility.TotalTypeOfAbility.BodyEqActiveAb)
            {
                RelativeBEAAb = RelativeAbAct.RelativeBEAAb;
            }

            RelativeAvatar = RelativeAbAct.MyAvaOwner;
            RelativePlayer = RelativeAbAct.MyPlayer;
        }
        else if (typeof(T) == typeof(BasicBEActiveAb) || typeof(T).IsSubclassOf(typeof(BasicBEActiveAb)))
        {
            SummonerType = TypeOfSummoner.BEAAb;
            Summoner = (summoner as BasicBEActiveAb).gameObject;
            RelativeBEAAb = Summoner.GetComponent<BasicBEActiveAb>();
            RelativeAvatar = RelativeBEAAb.MyPlayerOwner;
            RelativePlayer = RelativeAvatar.GetComponent<Player>();
        }
        else if (typeof(T) == typeof(BasicAvatar) || typeof(T).IsSubclassOf(typeof(BasicAvatar)))
        {
            SummonerType = TypeOfSummoner.Avatar;
            Summoner = (summoner as BasicAvatar).gameObject;
            RelativeAvatar = Summoner.GetComponent<BasicAvatar>();
            RelativePlayer = RelativeAvatar.GetComponent<Player>();
        }
        else if (typeof(T) == typeof(Equipment) || typeof(T).IsSubclassOf(typeof(Equipment)))
        {
            // An Equipment summoner is recorded as an Avatar summon, and Summoner becomes the
            // equipment's player object rather than the equipment.
            SummonerType = TypeOfSummoner.Avatar;
            Summoner = (summoner as Equipment).RelativePlayer.gameObject;
            RelativeAvatar = Summoner.GetComponent<BasicAvatar>();
            RelativePlayer = RelativeAvatar.GetComponent<Player>();
        }

        // BuildLinkWithBEAAb is a virtual hook for subclasses and only runs when a BEAAb was found
        // above.
        if (RelativeBEAAb)
        {
            BuildLinkWithBEAAb();
        }

        GetAtkPropFromSelfOriProp();
        m_MyManager = RelativePlayer.AMManager;
        // Records the room at summon time; OnOwnerEnterNewRoom later compares it with the player's
        // current room.
        RelativeDungRoom = RelativePlayer.RelativeDungRoom;

        // Each prefab is instanced again on every init; null entries are skipped inside
        // ActiveAssignedLocalTPAb.
        for (int i = 0; i < LocPAbPreList.Count; i++)
        {
            ActiveAssignedLocalTPAb(LocPAbPreList[i]);
        }

        if (MovementAction)
        {
            MovementAction.OnInitFunction();
        }

        if (AtkAction)
        {
            AtkAction.OnInitFunction();
        }
    }

    // 与生成自己的Ab建立联系
    protected virtual void BuildLinkWithBEAAb()
    {
        if (!RelativeBEAAb)
        {
            return;
        }
    }

    // 修正一些属性值
    protected void CorrectPropertyValue()
    {
        if (AutomataLastTime < AmLastTimeLowerLim)
        {
            AutomataLastTime = AmLastTimeLowerLim;
        }

        else if (AutomataLastTime > AmLastTimeUpperLim)
        {
            AutomataLastTime = AmLastTimeUpperLim;
        }
    }

    // 分配指定池给自身
    public override void AssignCurPools()
    {
        base.AssignCurPools();
        // Neutral drones share the player projectile pool. m_AbPool is also set here, and
        // FailureAllLocalTPAb needs it to despawn passives.
        switch (CampTag)
        {
            case TagOfCamp.Player:
                ProPool = MetalMindGameManager.GMInstance.PlayerProjectilePool;
                break;
            case TagOfCamp.Enermy:
                ProPool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
                break;
            case TagOfCamp.Neutral:
                ProPool = MetalMindGameManager.GMInstance.PlayerProjectilePool;
                break;
        }

        m_AbPool = MetalMindGameManager.GMInstance.AbilityPool;
    }

    //====== 攻击相关 ======
    // 更新无人机攻击属性
    public override void UpdateAtkPropertyByEffect()
    {
        base.UpdateAtkPropertyByEffect();
    }


    // 修正每次伤害数值的计算函数
    public override void EffectOnPerHitDamage()
    {
        // The damage scales by both player rates and is rounded, then clamped; for example 10 ×
        // 1.5 × 1.2 = 18, which is kept unless it lies outside [DamageValueLowerLim,
        // DamageValueUpperLim].
        tempPerHitDamage = Mathf.RoundToInt(OriPerHitDamage * RelativePlayer.GlobalDamageRate *
                                            RelativePlayer.CurAmDmgRate);

        if (tempPerHitDamage > DamageValueUpperLim)
        {
            CurPerHitDamage = DamageValueUpperLim;
        }

        else if (tempPerHitDamage <= DamageValueUpperLim && tempPerHitDamage >= DamageValueLowerLim)
        {
            CurPerHitDamage = tempPerHitDamage;
        }

        else
        {
            CurPerHitDamage = DamageValueLowerLim;
        }
    }

    public void GetAtkPropFromSelfOriProp()
    {
        UpdateAtkPropertyByEffect();
    }

    // 强行由主控玩家传递数据
    public void BeUpdatedByOutsideAtkProp(int dmg, float proSpd, float proLifeTime, float critChance, float hitF,
        float hitT)
    {
        // Overwrites the original attack values, then recomputes the current ones from them
        // through UpdateAtkPropertyByEffect.
        OriPerHitDamage = dmg;
        OriProSpd = proSpd;
        OriProLifeTime = proLifeTime;
        OriCritChance = critChance;
        OriHitBackForceV = hitF;
        OriHitBackTime = hitT;
        UpdateAtkPropertyByEffect();
    }

    //====== 生成/初始化相关 ======
    // 设定出生位置
    public virtual void SetSpawnPos()
    {
        switch (PosSetAct)
        {
            //指定生成到玩家坐标上
            case ActOfPosSet.AtPlayerPos:
                // Places the drone 0.1 units below the player's BasePoint; NotEffect leaves the
                // position unchanged.
                transform.position = RelativePlayer.BasePoint.position + new Vector3(0, -0.1f, 0);
                break;
        }
    }

    // 每次成功召出无人机，根据生成者提供的位置信息能量信息设定好原初位置
    public virtual void ReAssignOriPos()
    {
    }

    // 清除自己的本地性技能挂载列表
    public void ClearAllLocalTPAbList()
    {
        AllLocalTPAbList.Clear();

        OnAtkLocPAbList.Clear();
        OnProHitAvaLocPAbList.Clear();
        OnProHitAandOLocPAbList.Clear();
        OnKillEnermyLocPAbList.Clear();
    }

    // 激活本地性技能
    protected virtual BasicPassiveAbility ActiveAssignedLocalTPAb(BasicPassiveAbility thePAb)
    {
        if (thePAb == null)
        {
            return null;
        }

        // The passive is instanced for the owning avatar, not the drone, then parented at the
        // local mount point with zero offset.
        BasicPassiveAbility LocPAbClone = thePAb.InstanPAb(RelativeAvatar);
        LocPAbClone.transform.parent = LocPAbSpawnTrans;
        LocPAbClone.transform.localPosition = Vector3.zero;
        AllLocalTPAbList.Add(LocPAbClone);

        // Trigger types other than these four stay only in AllLocalTPAbList and are never
        // dispatched by this class.
        switch (LocPAbClone.TriggerActionType)
        {
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerAtk:
                OnAtkLocPAbList.Add(LocPAbClone);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                OnProHitAvaLocPAbList.Add(LocPAbClone);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAandO:
                OnProHitAandOLocPAbList.Add(LocPAbClone);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy:
                OnKillEnermyLocPAbList.Add(LocPAbClone);
                break;
        }

        return LocPAbClone;
    }

    // 将本地性技能全部失活
    public virtual void FailureAllLocalTPAb()
    {
        // Each passive is failed, returned to the ability pool and reparented under the pool's
        // transform before the lists are emptied.
        for (int i = 0; i < AllLocalTPAbList.Count; i++)
        {
            AllLocalTPAbList[i].TotalFailureAbility();
            m_AbPool.Despawn(AllLocalTPAbList[i].transform);
            AllLocalTPAbList[i].transform.parent = MetalMindGameManager.GMInstance.AbilityPool.transform;
        }

        ClearAllLocalTPAbList();
    }

    //====== 攻击触发本地性技能相关 ======
    public void TriggerOnAtkLocPAb()
    {
        // Triggers are ignored unless the drone is currently spawned, so late hits from a
        // despawned drone have no effect.
        if (SpawnState != StateOfSpawn.Spawned)
            return;

        for (int i = 0; i < OnAtkLocPAbList.Count; i++)
        {
            OnAtkLocPAbList[i].PAbReadyToWork();
        }
    }

    public void TriggerOnProHitAvaLocPAb(BasicAvatar hittedAva, BasicProjectile thePro, Vector3 hitPos)
    {
        if (SpawnState != StateOfSpawn.Spawned)
            return;

        // Projectiles with IfTriggerProHitPAb off fire no on-hit passives.
        if (!thePro.IfTriggerProHitPAb)
        {
            return;
        }

        for (int i = 0; i < OnProHitAvaLocPAbList.Count; i++)
        {
            // Hit parameters are passed to each passive before PAbReadyToWork, so the passive can
            // use the current hit.
            OnProHitAvaLocPAbList[i].GetParaByProHitAva(hittedAva, thePro, hitPos);
            OnProHitAvaLocPAbList[i].PAbReadyToWork();
        }
    }

    public void TriggerOnProHitAandOLocPAb()
    {
    }

    public void TriggerOnKillEnermyLocPAb(BasicAvatar enermyBeKilled)
    {
        if (SpawnState != StateOfSpawn.Spawned)
            return;

        for (int i = 0; i < OnKillEnermyLocPAbList.Count; i++)
        {
            OnKillEnermyLocPAbList[i].GetParaByKillOtherTrigger(enermyBeKilled);
            OnKillEnermyLocPAbList[i].PAbReadyToWork();
        }
    }

    //====== 搜敌 ======

    // radar激活的函数：起始获得目标并状态机启动
    public virtual void GetTargetAndStartAim(List<GameObject> targetList, List<float> targetDistanceList)
    {
        TargetList = targetList;
        TargetDisList = targetDistanceList;

        if (TargetList.Count != 0)
        {
            // The first list entry becomes the target, so the radar's ordering decides the
            // priority; that object needs an Enemy component, because its transform is read at
            // once.
            MyTargetObj = TargetList[0];
            CurTargetEnermy = TargetList[0].GetComponent<Enemy>();
            m_ToTargetVec = (CurTargetEnermy.transform.position - transform.position).normalized;
            // SearchedTargetFlag records that this search found a target, and
            // ActionIfSelfFindTarget then runs the attack action.
            SearchedTargetFlag = true;
            ActionIfSelfFindTarget();
        }

        else
        {
            MyTargetObj = null;
            CurTargetEnermy = null;
            SearchedTargetFlag = false;
        }
    }


    //====== 执行逻辑模块 ======
    //主体流程
    protected override void Update()
    {
        base.Update();

        // Apart from base.Update, all drone logic pauses unless the game state is Ongoing.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }

        if (AmAnimator.isActiveAndEnabled)
        {
            // The cached layer-0 state is what AMCalledBack checks when it decides whether to
            // force the CallBack clip.
            AmAnimStateInfo = AmAnimator.GetCurrentAnimatorStateInfo(0);
        }

        AdjustToSummonerVec();
        OnLifeTime();
    }

    protected virtual void Searching()
    {
    }

    protected virtual void AdjustToSummonerVec()
    {
        if (Summoner)
        {
            m_ToSummonerVec = (Summoner.transform.position - transform.position);
        }
    }

    //存在时间相关
    public virtual void OnLifeTime()
    {
        // Example: with ByTime and AutomataLastTime 10, after 10 s in Idle or Working AMCalledBack
        // sets InCallBack, and this guard stops it from being called again on the next frame.
        if (AMTotalState != TotalStateOfAM.Idle && AMTotalState != TotalStateOfAM.Working)
        {
            return;
        }

        if (CallBackType == TypeOfCallBack.ByTime)
        {
            m_AmPassedTime += Time.deltaTime;
            if (m_AmPassedTime >= AutomataLastTime && AMTotalState != TotalStateOfAM.InCallBack)
            {
                AMCalledBack();
            }
        }

        // Searching runs only while Idle, so a Working drone does not retarget mid-action.
        if (AMTotalState == TotalStateOfAM.Idle && IfSearchTargetBySelf)
        {
            m_passedSearchTime += Time.deltaTime;
            if (m_passedSearchTime >= SearchEnerBreakTime)
            {
                m_passedSearchTime = 0;
                SelfSearchTarget();
            }
        }
    }

    // 对外接口
    public virtual void TriggerAttack()
    {
    }

    public virtual void AttackEnd()
    {
        if (IfSearchTargetBySelf)
        {
            SearchedTargetFlag = true;
        }
    }

    /// <summary>
    /// Clears the flag, then asks the radar to search; the result comes back later through
    /// UpdateTargetEvent into GetTargetAndStartAim.
    /// </summary>
    public virtual void SelfSearchTarget()
    {
        if (IfSearchTargetBySelf)
        {
            SearchedTargetFlag = false;
            Radar.StartSearchingTarget();
        }
    }

    public virtual void ActionIfSelfFindTarget()
    {
        if (AtkAction)
        {
            AtkAction.OnExecute();
        }
    }

    // 存在回归机制
    protected virtual void ReturnToOwner()
    {
    }

    //====== 无人机角色行为相关 ======
    //==移动相关==
    public virtual void FlipAttendant(FaceOfHorizon face)
    {
        // Mirrors the drone with the sign of the x scale and also resets the y and z scale to 1.
        HorizonFace = face;
        switch (face)
        {
            case FaceOfHorizon.Left:
                transform.localScale = new Vector3(-1, 1, 1);
                break;
            case FaceOfHorizon.Right:
                transform.localScale = new Vector3(1, 1, 1);
                break;
        }
    }

    // 所属角色朝向目标设定
    public virtual void HorizonFaceToTarget()
    {
        if (MyTargetObj == null)
            return;

        m_ToTargetVec = (MyTargetObj.transform.position - transform.position).normalized;

        // A positive dot product means the target is to the right; a target straight above or
        // below gives zero and faces Left.
        float temp = Vector3.Dot(m_ToTargetVec, Vector3.right);
        if (temp > 0)
        {
            FlipAttendant(FaceOfHorizon.Right);
        }

        else
        {
            FlipAttendant(FaceOfHorizon.Left);
        }
    }

    public virtual void ChangeAMTowardVec(Vector3 towardV)
    {
        // Turns the drone about z so that transform.up points along towardV; Angle is unsigned, so
        // the cross-product z gives the direction. Example: up (0,1,0) and towardV (-1,0,0) give
        // 90° and cross z = 1, so it turns +90° and up points left.
        float TurnAngle = Vector3.Angle(transform.up, towardV);
        if (Vector3.Cross(transform.up, towardV).z > 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.localEulerAngles.z + TurnAngle));
        }

        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.localEulerAngles.z - TurnAngle));
        }
    }

    // 挂起工作
    public virtual void SuspendWorking()
    {
        // Unlike AMCalledBack, there are no null checks here, so both MovementAction and AtkAction
        // must be assigned.
        MovementAction.OnSuspendFunction();
        AtkAction.OnSuspendFunction();
        for (int i = 0; i < SpecialActionsList.Count; i++)
        {
            SpecialActionsList[i].OnSuspendFunction();
        }
    }

    //==动画播放相关==
    // 处理某些特殊机制提出的无人机出场状态（sideByside）
    public virtual void AMCallOutBySpecialState()
    {
    }

    public virtual void AMCalledOut()
    {
        // With an animation the drone stays InCallOut until OnCalledOutEnd is called; without one
        // it goes straight to Idle.
        AMTotalState = TotalStateOfAM.InCallOut;

        if (IfHasCallAnim)
        {
            AmAnimator.SetBool("CalledOut", true);
        }

        else
        {
            OnCalledOutEnd();
        }
    }

    public virtual void AMCalledBack()
    {
        // Setting InCallBack first stops OnLifeTime from calling back again while the call-back
        // animation plays.
        AMTotalState = TotalStateOfAM.InCallBack;

        // 如果他在行动，这些函数起效；若在召出状态或召回状态，这些函数全部不起效；因为都已挂起
        if (MovementAction)
        {
            MovementAction.OnEndFunction();
        }

        if (AtkAction)
        {
            AtkAction.OnEndFunction();
        }

        for (int i = 0; i < SpecialActionsList.Count; i++)
        {
            SpecialActionsList[i].OnEndFunction();
        }

        if (IfHasCallAnim)
        {
            AmAnimator.SetBool("CalledBack", true);
            // AmAnimStateInfo is from the last Update; if the current state is neither tagged Idle
            // nor already CallBack, the CallBack clip is forced from its start instead of waiting
            // for a transition.
            if (!AmAnimStateInfo.IsTag("Idle") && !AmAnimStateInfo.IsName("CallBack"))
            {
                AmAnimator.Play("CallBack", 0, 0);
            }
        }

        else
        {
            OnCalledBackEnd();
        }
    }

    public virtual void OnCalledOutStart()
    {
    }

    public virtual void OnCalledOutEnd()
    {
        if (IfHasCallAnim)
        {
            AmAnimator.SetBool("CalledOut", false);
        }

        // Idle turns on lifetime counting and self searching in OnLifeTime.
        AMTotalState = TotalStateOfAM.Idle;

        if (RelativePlayer != null)
        {
            // The player is notified both here and at the end of call-back, so it hears of each
            // change in the number of active drones.
            RelativePlayer.TriggerLTWPAbByAmNum();
        }
    }

    public virtual void OnCalledBackStart()
    {
    }

    public virtual void OnCalledBackEnd()
    {
        // Passives are released before the despawn. Despawn is guarded by IsSpawned, so a second
        // call does not despawn twice, and the owner links are cleared last because the player
        // notice still needs RelativePlayer.
        FailureAllLocalTPAb();
        AMTotalState = TotalStateOfAM.Inactived;

        if (IfHasCallAnim)
        {
            AmAnimator.SetBool("CalledBack", false);
            AmAnimator.SetBool("Fire", false);
            AmAnimator.SetBool("CalledOut", false);
        }

        if (MetalMindGameManager.GMInstance.AutomataPool.IsSpawned(transform))
        {
            MetalMindGameManager.GMInstance.AutomataPool.Despawn(transform);
        }

        if (RelativePlayer)
        {
            RelativePlayer.TriggerLTWPAbByAmNum();
        }

        Summoner = null;
        RelativeAbAct = null;
        RelativeBEAAb = null;
        RelativeAvatar = null;
        RelativePlayer = null;
    }

    // 这是无人机特殊行为触发的播放
    public virtual void OnCallSpecialAction(int index)
    {
        // Only the entry whose position equals index is initialised and executed; an index outside
        // the list does nothing.
        for (int i = 0; i < SpecialActionsList.Count; i++)
        {
            if (i != index) continue;
            SpecialActionsList[i].OnInitFunction();
            SpecialActionsList[i].OnExecute();
        }
    }

    //====== 无人机相关机制 ======
    public virtual void OnOwnerEnterNewRoom()
    {
        // Calls the drone back only when it is flagged to leave with its owner and the room
        // captured at init differs from the player's current room; RelativePlayer must be set
        // whenever RelativeDungRoom is.
        if (RelativeDungRoom && IfCallBackWhenOwnerEnterNewRoom &&
            RelativeDungRoom != RelativePlayer.RelativeDungRoom)
        {
            AMCalledBack();
        }
    }
}
