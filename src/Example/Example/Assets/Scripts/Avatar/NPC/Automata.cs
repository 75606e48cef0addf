/*
 * A summoned helper driven by a pooled spawn cycle and a state machine held in AMTotalState.
 * InitAutomata works out who summoned it from the generic type, links the related ability, avatar
 * and player, loads attack values and creates the local passives. AMCalledOut then moves it from
 * InCallOut to Idle, either straight away or through animation events. Each frame Update refreshes
 * the animator state and the vector to the summoner, then OnLifeTime counts the lifetime and polls
 * the Radar, whose event feeds GetTargetAndStartAim and the AtkAction. AMCalledBack ends all
 * actions and leads to OnCalledBackEnd, which releases passives, returns the object to the pool,
 * notifies the owners and clears every reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PathologicalGames;

//无人机 或者 自动机
public class Automata : BasicAvatar
{
    #region 枚举

    /// <summary>
    /// Chosen in the Inspector through AmTotalClass.
    /// </summary>
    public enum TotalClassOfAutomata
    {
        Virtual,
        Entity,
    }

    /// <summary>
    /// Set by InitAutomata from the summoner's generic type. An Equipment summoner also maps to
    /// Avatar, and only AbAction gets extra handling in OnCalledBackEnd.
    /// </summary>
    public enum TypeOfSummoner
    {
        None,
        AbAction,
        BEAAb,
        Avatar,
    }

    /// <summary>
    /// Picks the projectile pool in AssignCurPools. Neutral shares the player pool, and only Enermy
    /// uses the enemy pool.
    /// </summary>
    public enum TagOfCamp
    {
        Neutral,
        Player,
        Enermy,
    }

    /// <summary>
    /// With ByTime, OnLifeTime counts down AutomataLastTime. With Mechanical, this class starts no
    /// timed recall, so AMCalledBack has to come from a caller such as OnOwnerEnterNewRoom.
    /// </summary>
    public enum TypeOfCallBack
    {
        ByTime,
        Mechanical,
    }

    /// <summary>
    /// Normal flow is Inactived → InCallOut (AMCalledOut) → Idle (OnCalledOutEnd) → InCallBack
    /// (AMCalledBack) → Inactived (OnCalledBackEnd). OnAtkAnimEnd also sets Idle.
    /// </summary>
    public enum TotalStateOfAM
    {
        Inactived,
        InCallOut,
        Idle,
        Working,
        InCallBack,
    }

    public enum SourceOfLaunchPro
    {
        FromSelfProList,
        FromPlayerWeapon,
    }

    public enum VecOfP2PHitBack
    {
        FromSelfToTarget,
        ToHorizonVec,
    }

    /// <summary>
    /// Read by SpawnEffectAnim. CoverAm and UnderAm are offsets of +5 and −5 from MySprite's
    /// sorting order, while Bottom and Top set fixed orders.
    /// </summary>
    public enum TypeOfEffectRSort
    {
        CoverAm,
        UnderAm,
        Bottom,
        Top,
    }

    #endregion

    #region 变量申明

    [Header("Automata相关")]
    [Tooltip("TotalClassOfAutomata")]
    public TotalClassOfAutomata AmTotalClass;//无人机总类

    [HideInInspector]
    public TypeOfSummoner SummonerType;//无人机召唤物类型

    /// <summary>
    /// Copied from RelativePlayer.AMManager in InitAutomata, and null before that.
    /// </summary>
    protected AutomataManager m_MyManager;
    /// <summary>
    /// With the upper limit below, CorrectPropertyValue clamps AutomataLastTime into [3, 300]
    /// seconds, so 1 becomes 3 and 500 becomes 300.
    /// </summary>
    protected float AmLastTimeLowerLim = 3f;
    protected float AmLastTimeUpperLim = 300f;

    /*组件序列*/
    public SpriteRenderer MySprite;//图像层组件
    public Animator AmAnimator;//身体动画状态机组件
    [HideInInspector]
    public AnimatorStateInfo AmAnimStateInfo;//动画信息组件
    /*外部可调变量序列*/
    public TagOfCamp CampTag;//阵营标签
    public TypeOfCallBack CallBackType;//召回无人机方式
    [Tooltip("无人机持续时间")]
    public float AutomataLastTime;//无人机持续时间
    [Tooltip("当主人进入新房间，无人机是否回收")]
    public bool IfCallBackWhenOwnerEnterNewRoom;//当主人进入新房间，无人机是否回收
    /// <summary>
    /// Grows only while the state is Idle or Working and CallBackType is ByTime. OnDespawned resets
    /// it, so a pooled object starts its next life at zero.
    /// </summary>
    protected float m_AmPassedTime;//无人机已经经过的持续时间

    //从外部引用汇总
    [HideInInspector]
    public GameObject Summoner;
    [HideInInspector]
    public AbActSummonAm RelativeAbAct;
    [HideInInspector]
    public BasicBEActiveAb RelativeBEAAb;
    [HideInInspector]
    public BasicAvatar RelativeAvatar;
    [HideInInspector]
    public Player RelativePlayer;

    //外部搜敌
    [HideInInspector]
    public GameObject MyTargetObj;
    [HideInInspector]
    public Enemy CurTargetEnermy;//目标敌人
    protected Vector3 CurAimTargetVec;//瞄准的目标体的方向
    [HideInInspector]
    public bool SearchedTargetFlag = false;//是否正在搜索目标

    protected float m_DisBtwOwner;//无人机与主人的距离
    protected float m_SqrDisBtwOwner;//无人机与主人的距离的平方

    /// <summary>
    /// Not normalised. AdjustToSummonerVec refreshes it every frame and leaves the last value in
    /// place while Summoner is null.
    /// </summary>
    protected Vector3 m_ToSummonerVec;//无人机到召唤者的方向向量
    protected Vector3 m_ForwardVec;//无人机移动的前方方向
    /// <summary>
    /// Stored as a unit vector both in GetTargetAndStartAim and in HorizonFaceToTarget.
    /// </summary>
    protected Vector3 m_ToTargetVec;//无人机到目标者的方向向量
    protected Vector3 m_GuideVec;//无人机引导靶
    protected float m_DisBtwTarget;//目标对象与远方Point之间的距离

    /// <summary>
    /// Survives pool reuse, so AssignAutomata on the sprite's AutomataAnimEvent runs once per
    /// object rather than once per spawn.
    /// </summary>
    protected bool m_hasAssignAnimEvent = false;//是否已经绑定动画事件

    #region 状态机
    //无人机总体状态机
    public TotalStateOfAM AMTotalState;
    #endregion

    #region 无人机平移使用的变量
    [HideInInspector]
    public FaceOfHorizon HorizonFace;//无人机的平移朝向
    #endregion

    #region 无人机的攻击

    #region 攻击逻辑使用变量
    protected bool IfLoopAtkFlag = false;//是否循环攻击
    protected float TimeInLoopAtk = 0f;//循环攻击下，已持续时间
    #endregion

    #region 攻击使用非SaveData变量
    [Tooltip("攻击所发射的Pro的来源")]
    public SourceOfLaunchPro LaunchProSource;//攻击所发射的Pro的来源
    /*攻击相关*/
    [Tooltip("发射物prefab组")]
    public List<GameObject> ProjectilePreList;//发射物prefab组
    /// <summary>
    /// Kept between calls. GetProPreFromPlayerWeapon returns the stored value unchanged when the
    /// player's weapon chain is incomplete.
    /// </summary>
    protected Projectile.BasicProjectile ProToLaunchThisTime;//本次发射的Pro
    [HideInInspector]
    public int CurrentProjIndex;//当前发射物的索引
    protected Projectile.BasicProjectile m_tempSpawnedPro;//临时产生的Pro，用于赋予属性
    protected Vector3 m_OriginProPos;//Pro发射的原点
    protected Vector3 m_OriginProToward;//Pro发射的原朝向
    [Tooltip("开火位置")]
    public Transform FirePos;//开火位置
    #endregion

    #region 攻击内部访问变量
    [HideInInspector]
    public bool FireCmd = true;
    protected bool CanAtk = true;//逻辑上是否满足可以进行攻击
    [Tooltip("攻击间隔")]
    public float OriAtkBreakTime = 0.50f;//原攻击间隔
    protected float CurAtkBreakTime = 0.5f;//当前攻击间隔
    /// <summary>
    /// Reset to true on each spawn. In this class it only gates the clearing of SearchedTargetFlag
    /// in TriggerAttack.
    /// </summary>
    protected bool m_CanTriggerAtk = true;//是否允许触发攻击
    #endregion

    #region 攻击属性初始值保存副本
    [Tooltip("发射物初始伤害（若非发射物方式则为单次攻击伤害）")]
    public int FixedOriAtkDmg;
    [Tooltip("发射物初始速度")]
    public float FixedOriProSpd;
    [Tooltip("发射物初始持续时间")]
    public float FixedOriProLifeTime;
    [Tooltip("...暴击率")]
    public float FixedOriAtkCritChance;
    [Tooltip("...击退力度")]
    public float FixedOriHitForceV;
    [Tooltip("...击退时间")]
    public float FixedOriHitBackTime;
    [Tooltip("点对点攻击的击退方向类型")]
    public VecOfP2PHitBack P2PHitBackVec;
    [Tooltip("点对点攻击的击退级数")]
    public BehavLimitDebuff.TypeOfBehavLimit BehavLimType;
    #endregion

    #endregion

    //本地被动相关
    protected PathologicalGames.SpawnPool m_AbPool;//Ability缓冲池
    /// <summary>
    /// Holds every activated local passive. The four lists below are subsets sorted by
    /// TriggerActionType, and passives with any other trigger type sit only in this list.
    /// </summary>
    protected List<BasicPassiveAbility> AllLocalTPAbList = new List<BasicPassiveAbility>();//所有的本地被动列表
    protected List<BasicPassiveAbility> OnAtkLocPAbList = new List<BasicPassiveAbility>();//所有的本地被动--角色攻击时触发的
    protected List<BasicPassiveAbility> OnProHitAvaLocPAbList = new List<BasicPassiveAbility>();//所有的本地被动--ProHit时触发的
    protected List<BasicPassiveAbility> OnProHitAandOLocPAbList = new List<BasicPassiveAbility>();//所有的本地被动--ProHit过后AND or OR角色攻击时触发的
    protected List<BasicPassiveAbility> OnKillEnermyLocPAbList = new List<BasicPassiveAbility>();//所有的本地被动--Kill Enermy时触发的
    [Tooltip("初始本地被动List")]
    public List<BasicPassiveAbility> LocPAbPreList;//初始本地被动List
    [Tooltip("生成的本地被动挂载点")]
    public Transform LocPAbSpawnTrans;

    #region 无人机生成位置
    public enum ActOfPosSet
    {
        NotEffect,
        AtPlayerPos,
    }
    //玩家生成位置
    public ActOfPosSet PosSetAct;
    #endregion

    #region 无人机搜索目标板块

    [Header("无人机获得目标的方式")]
    [Tooltip("是否可自我搜敌")]
    public bool IfSearchTargetBySelf;
    [Tooltip("搜敌作用组件")]
    public RadarDetecter Radar;
    protected bool m_ActionSearchReqFlag = false;
    protected int SearchRequestCount = 0;
    [Tooltip("无人机的移动事件")]
    public BasicAutomataMoveAction MovementAction;
    [Tooltip("无人机的攻击事件")]
    public BasicAutomataAtkAction AtkAction;
    /// <summary>
    /// Counts toward SearchEnerBreakTime and goes back to 0 rather than keeping the excess. With
    /// 0.5 seconds at 60 frames per second, a search starts about every 30th frame.
    /// </summary>
    protected float m_passedSearchTime = 0f;
    public float SearchEnerBreakTime;

    /*联动敌人*/
    protected List<GameObject> TargetList = new List<GameObject>();//搜索到的敌人对象List
    protected List<float> TargetDisList = new List<float>();//搜索到的敌人对象的距离List

    #endregion

    #region 附属动画
    [Serializable]
    public struct Str_AdditAnim
    {
        public SpriteRenderer AdditSprite;
        public Animator AdditAnim;
    }

    public List<Str_AdditAnim> AdditAnimList = new List<Str_AdditAnim>();

    #endregion

    #region 无人机的自定义特殊行为

    [Header("无人机的特殊自定义行为")]
    [Tooltip("用于动画事件中触发的特殊事件")]
    public List<BasicAutomataAction> SpecialActionsList = new List<BasicAutomataAction>();

    #endregion

    #region 无人机召唤

    [Tooltip("无人机是否有召唤动画")]
    public bool IfHasCallAnim=true;

    #endregion

    #endregion

    public AutomataManager GetManager()
    {
        return m_MyManager;
    }

    #region 重载的生成与回收流程(主要在于流程，重载后会直接弃用基类)

    #region 生成流程
    /// <summary>
    /// Runs on every spawn from the pool. It resets the state to Inactived and the attack flags, so
    /// nothing acts until AMCalledOut.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();

        ClassType = TypeOfClass.Automata;

        if (m_hasAssignAnimEvent == false)
        {
            MySprite.gameObject.GetComponent<AutomataAnimEvent>().AssignAutomata(this);
            m_hasAssignAnimEvent = true;
        }

        AMTotalState = TotalStateOfAM.Inactived;
        m_CanTriggerAtk = true;
        FireCmd = true;

        if (OriAtkBreakTime < 0.1f)
        {
            OriAtkBreakTime = 0.1f;
        }
        CurAtkBreakTime = OriAtkBreakTime;

        CurrentProjIndex = 0;

        //订阅响应事件
        if (IfSearchTargetBySelf == true && Radar != null)
        {
            // C# += adds another copy of the handler each time it runs, and it runs on every
            // spawn, so ClearMyEvent is called on the radar first.
            Radar.ClearMyEvent();
            Radar.UpdateTargetEvent += GetTargetAndStartAim;
        }
    }
    #endregion

    #region 回收流程
    protected override void OnDespawned()
    {
        base.OnDespawned();

        m_AmPassedTime = 0f;
    }
    #endregion

    #endregion

    #region 基类初始化

    /// <summary>
    /// Drops all summoner links and gathers components and general buff prefabs. The component that
    /// is fetched here is the one that base.OnSpawned and InitAvatar work with later.
    /// </summary>
    protected override void OriginalInitAvatar()
    {
        Summoner = null;
        RelativeAbAct = null;
        RelativeBEAAb = null;
        RelativeAvatar = null;
        RelativePlayer = null;

        /*组件序列*/
        AvatarAnim = BaseSprite.GetComponent<Animator>();
        
        // BaseSpriteCR is fetched only when ClassType is Enemy.
        if (ClassType == TypeOfClass.Enemy)
        {
            BaseSpriteCR = BaseSprite.GetComponent<SpriteCustomRender>();
        }

        m_rigid = GetComponent<Rigidbody>();

        CharaToward = CharacterToward.Right;

        //添加了效果监听器和Buff列表
        MyBuffGroupParent = transform.Find("BuffGroup");

        InitSelfCollDetecter();

        if (BasePoint != null)
        {
            AvaSelfCollDetecter asdBP = BasePoint.GetComponent<AvaSelfCollDetecter>();
            if (asdBP != null)
            {
                asdBP.InitData(this);
            }
        }

        // The four general buff prefabs come from the BuffPrefabBase singleton, so it has to exist
        // before initialisation.
        GeneralInvincibleBuffPre = BuffPrefabBase.Instance.InvincibleBuffPre;
        GeneralBehavLimBuffPre = BuffPrefabBase.Instance.HitBackBehavLimBuffPre;
        GeneralUnstoppableBuffPre = BuffPrefabBase.Instance.UnStoppableBuffPre;
        GeneralIgnoreFMBuffPre = BuffPrefabBase.Instance.IgnoreForceMoveBuffPre;
    }

    #endregion

    #region 自定义初始化

    /// <summary>
    /// Order matters. Base data and property data come first, then the lifetime clamp, then
    /// summoner resolution, because the later steps read RelativePlayer and RelativeAbAct. The
    /// branch is chosen from the compile-time T, not from the runtime type of summoner. T has to be
    /// one of the four types or a subclass of one, because RelativePlayer is read below without a
    /// check.
    /// </summary>
    public virtual void InitAutomata<T>(T summoner)
    {
        InitAvatar();
        PreInitPropertyData();
        CorrectPropertyValue();

        #region 初始化召唤者

        ///////////////////////////////////////////////
        /// Hint: 标引基础事项三（召唤物召唤者类型补充）
        ///////////////////////////////////////////////



        if (typeof(T) == typeof(AbActSummonAm) || typeof(T).IsSubclassOf(typeof(AbActSummonAm)))
        {
            SummonerType = TypeOfSummoner.AbAction;

            Summoner = (summoner as AbActSummonAm).gameObject;

            RelativeAbAct = Summoner.GetComponent<AbActSummonAm>();

            // The body-equipment active ability is linked only when the summoning ability's total
            // type is BodyEqActiveAb.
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
            // Assumes the ability's owner carries a Player component.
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
            // The equipment itself is not stored. Its RelativePlayer becomes the summoner, so the
            // summoner type is Avatar.
            SummonerType = TypeOfSummoner.Avatar;

            Summoner = (summoner as Equipment).RelativePlayer.gameObject;

            RelativeAvatar = Summoner.GetComponent<BasicAvatar>();
            RelativePlayer = RelativeAvatar.GetComponent<Player>();
        }

        #endregion

        // Runs after all relations are resolved, so OnSummonedMyAm sees a fully linked automata.
        if (RelativeBEAAb != null)
        {
            BuildLinkWithBEAAb();
        }

        GetAtkPropFromSelfOriProp();

        //从Player处载入
        m_MyManager = RelativePlayer.AMManager;
        RelativeDungRoom = RelativePlayer.RelativeDungRoom;
        for (int x = 0; x < LocPAbPreList.Count; x++)
        {
            ActiveAssignedLocalTPAb(LocPAbPreList[x]);
        }

        //初始化行动归属
        if (MovementAction != null)
        {
            MovementAction.OnInitFunction();
        }
        if (AtkAction != null)
        {
            AtkAction.OnInitFunction();
        }
    }

    #endregion

    #region UI信号更新、关联事项更新

    protected virtual void BuildLinkWithBEAAb()
    {
        if (RelativeBEAAb == null)
        {
            return;
        }

        RelativeBEAAb.OnSummonedMyAm(this);
    }

    #endregion

    #region 对数值属性的二次修正

    /// <summary>
    /// Only AutomataLastTime is corrected. Values already inside the limits pass through unchanged.
    /// </summary>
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

    #endregion

    #region 对象池引用
    /// <summary>
    /// The ability pool comes from the game manager whatever the camp is.
    /// </summary>
    public override void AssignCurPools()
    {
        base.AssignCurPools();

        switch (CampTag)
        {
            case TagOfCamp.Player:
            case TagOfCamp.Neutral:
                ProPool = MetalMindGameManager.GMInstance.PlayerProjectilePool;
                break;
            case TagOfCamp.Enermy:
                ProPool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
                break;
        }

        m_AbPool = MetalMindGameManager.GMInstance.AbilityPool;
    }
    #endregion

    #region 对攻击属性的更新与获取

    public override void UpdateAtkPropertyByEffect()
    {
        base.UpdateAtkPropertyByEffect();
    }

    /// <summary>
    /// 由角色施加的变化来更新攻击初始属性
    /// </summary>
    public override void EffectOnPerHitDamage()
    {
        // Worked case: OriPerHitDamage 10, GlobalDamageRate 1.5 and CurAmDmgRate 1.2 give 18,
        // which is then clamped to [DamageValueLowerLim, DamageValueUpperLim]. Mathf.RoundToInt
        // sends halves to the even integer, so 12.5 becomes 12.
        tempPerHitDamage = Mathf.RoundToInt(OriPerHitDamage * RelativePlayer.GlobalDamageRate * RelativePlayer.CurAmDmgRate);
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

    /// <summary>
    /// 由自身初始属性赋值先前的属性初值
    /// </summary>
    public void GetAtkPropFromSelfOriProp()
    {
        // Resets the Ori attack values to the Inspector baseline, then recomputes the current
        // values through UpdateAtkPropertyByEffect.
        OriPerHitDamage = FixedOriAtkDmg;
        OriProSpd = FixedOriProSpd;
        OriProLifeTime = FixedOriProLifeTime;
        OriCritChance = FixedOriAtkCritChance;
        OriHitBackForceV = FixedOriHitForceV;
        OriHitBackTime = FixedOriHitBackTime;

        UpdateAtkPropertyByEffect();
    }

    /// <summary>
    /// 用于能力等外界修改，进而修正自身初始属性值副本
    /// </summary>
    /// <param name="dmg"></param>
    /// <param name="proSpd"></param>
    /// <param name="proLifeTime"></param>
    /// <param name="critChance"></param>
    /// <param name="hitF"></param>
    /// <param name="hitT"></param>
    public void BeUpdatedByOutsideAtkProp(int dmg, float proSpd, float proLifeTime, float critChance, float hitF, float hitT)
    {
        // Overwrites only the Ori values. The Fixed baseline stays, so a later
        // GetAtkPropFromSelfOriProp undoes this call.
        OriPerHitDamage = dmg;
        OriProSpd = proSpd;
        OriProLifeTime = proLifeTime;
        OriCritChance = critChance;
        OriHitBackForceV = hitF;
        OriHitBackTime = hitT;

        UpdateAtkPropertyByEffect();
    }
    #endregion

    #region 对位置的更新与获取

    /// <summary>
    /// 设置生成位置
    /// </summary>
    public virtual void SetSpawnPos()
    {
        // AtPlayerPos puts the automata 0.1 units below the player's BasePoint. NotEffect keeps
        // the current position.
        switch (PosSetAct)
        {
            case ActOfPosSet.NotEffect:
                break;

            case ActOfPosSet.AtPlayerPos:
                transform.position = RelativePlayer.BasePoint.position + new Vector3(0f, -0.1f, 0f);
                break;
        }
    }

    /// <summary>
    /// 回收之前重置位置到最初(仅重置最原始的和主人物有关的记录项目)
    /// </summary>
    public virtual void ReAssignOriPos() { }

    #endregion

    #region 本地被动的激活与回收

    /// <summary>
    /// Only empties the lists. The passive objects themselves are released by FailureAllLocalTPAb.
    /// </summary>
    public void ClearAllLocalTPAbList()
    {
        AllLocalTPAbList.Clear();
        OnAtkLocPAbList.Clear();
        OnProHitAvaLocPAbList.Clear();
        OnProHitAandOLocPAbList.Clear();
        OnKillEnermyLocPAbList.Clear();
    }

    /// <summary>
    /// Instantiates the prefab passive for RelativeAvatar and parents it at LocPAbSpawnTrans's
    /// origin. It files the passive into the matching trigger list and returns the new instance, or
    /// null for null input.
    /// </summary>
    protected virtual BasicPassiveAbility ActiveAssignedLocalTPAb(BasicPassiveAbility thePAb)
    {
        if (thePAb == null){
            return null;
        }

        BasicPassiveAbility activedPAb= thePAb.InstanPAb(RelativeAvatar);
        activedPAb.transform.parent = LocPAbSpawnTrans;
        activedPAb.transform.localPosition = Vector3.zero;
        AllLocalTPAbList.Add(activedPAb);

        switch (activedPAb.TriggerActionType)
        {
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerAtk:
                OnAtkLocPAbList.Add(activedPAb);
                break;

            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                OnProHitAvaLocPAbList.Add(activedPAb);
                break;

            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAandO:
                OnProHitAandOLocPAbList.Add(activedPAb);
                break;

            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy:
                OnKillEnermyLocPAbList.Add(activedPAb);
                break;
        }

        return activedPAb;
    }

    /// <summary>
    /// Each passive is failed, despawned and reparented to the pool's transform so it stops
    /// following the automata. The lists are cleared only after the loop, because the loop reads
    /// them by index.
    /// </summary>
    public virtual void FailureAllLocalTPAb()
    {
        for (int i = 0; i < AllLocalTPAbList.Count; i++)
        {
            AllLocalTPAbList[i].TotalFailureAbility();
            m_AbPool.Despawn(AllLocalTPAbList[i].transform);
            AllLocalTPAbList[i].transform.parent = MetalMindGameManager.GMInstance.AbilityPool.transform;
        }
        ClearAllLocalTPAbList();
    }

    #endregion

    #region 触发各本地被动

    /// <summary>
    /// Trigger当OnAtkLocPAb类型时触发
    /// </summary>
    public void TriggerOnAtkLocPAb()
    {
        // Triggers are ignored unless the object is currently spawned, which covers late calls
        // after despawn.
        if (SpawnState != StateOfSpawn.Spawned)
        {
            return;
        }

        for (int i = 0; i < OnAtkLocPAbList.Count; i++)
        {
            OnAtkLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// Trigger当OnProHitAvaLocPAb类型时触发
    /// </summary>
    public void TriggerOnProHitAvaLocPAb(BasicAvatar hittedAva, Projectile.BasicProjectile thePro, Vector3 hitPos)
    {
        if (SpawnState != StateOfSpawn.Spawned)
        {
            return;
        }

        // A projectile can opt out of hit passives through IfTriggerProHitPAb.
        if (thePro.IfTriggerProHitPAb==false){
            return;
        }

        for (int i = 0; i < OnProHitAvaLocPAbList.Count; i++)
        {
            // Parameters are passed in before PAbReadyToWork so each passive acts on this hit's
            // avatar, projectile and position.
            OnProHitAvaLocPAbList[i].GetParaByProHitAva(hittedAva, thePro, hitPos);
            OnProHitAvaLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// Trigger当OnProHitAandOLocPAb类型时触发
    /// </summary>
    public void TriggerOnProHitAandOLocPAb()
    {
    }

    /// <summary>
    /// Trigger当OnKillEnermyLocPAb类型时触发
    /// </summary>
    public void TriggerOnKillEnermyLocPAb(BasicAvatar enermyBeKilled)
    {
        if (SpawnState != StateOfSpawn.Spawned)
        {
            return;
        }

        for (int i = 0; i < OnKillEnermyLocPAbList.Count; i++)
        {
            // Each kill passive receives the killed enemy before it is readied.
            OnKillEnermyLocPAbList[i].GetParaByKillOtherTrigger(enermyBeKilled);
            OnKillEnermyLocPAbList[i].PAbReadyToWork();
        }
    }

    #endregion

    #region 无人机行为逻辑

    #region 搜索目标域的回调函数

    /// <summary>
    /// 搜素目标域的回调函数(事件注册绑定后，事件触发时自动进入此函数,进程：搜敌）
    /// </summary>
    /// <param name="targetList">目标列表</param>
    /// <param name="targetDistanceList">目标距离列表</param>
    public virtual void GetTargetAndStartAim(List<GameObject> targetList,List<float> targetDistanceList)
    {
        TargetList = targetList;
        TargetDisList = targetDistanceList;
        if (TargetList.Count != 0)
        {
            MyTargetObj = TargetList[0];
            CurTargetEnermy = TargetList[0].GetComponent<Enemy>();
            m_ToTargetVec = (CurTargetEnermy.transform.position - transform.position).normalized;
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

    #endregion

    #region 运动预更新：根据经过时间、玩家状态及距离，更新自身状态标记
    /// <summary>
    /// Everything after the base update is skipped unless the game state is Ongoing.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }

        /*获取当前动画状态*/
        if (AmAnimator.isActiveAndEnabled)
        {
            AmAnimStateInfo = AmAnimator.GetCurrentAnimatorStateInfo(0);
        }

        AdjustToSummonerVec();

        OnLifeTime();
    }
    #endregion

    #region 搜索方式1（非常消耗性能的老式方法）
    protected virtual void Searching()
    {
    }
    #endregion

    #region 根据插值调整面对方向、朝向
    /// <summary>
    /// Kept as a raw offset, so its length is the distance to the summoner.
    /// </summary>
    protected virtual void AdjustToSummonerVec()
    {
        if (Summoner)
        {
            m_ToSummonerVec = Summoner.transform.position - transform.position;
        }
    }
    #endregion

    #region 持续时间、状态判断、
    /// <summary>
    /// 进程：持续时间
    /// </summary>
    public virtual void OnLifeTime()
    {
        //判断一下无人机的状态
        switch (AMTotalState)
        {
            case TotalStateOfAM.Inactived:
                break;

            case TotalStateOfAM.InCallOut:
                break;

            case TotalStateOfAM.Idle:

                // Worked case: with ByTime and AutomataLastTime 10, time accrues only in Idle and
                // Working. Time spent InCallOut does not count, and once the total reaches 10
                // AMCalledBack switches the state to InCallBack.
                if (CallBackType == TypeOfCallBack.ByTime)
                {
                    m_AmPassedTime += Time.deltaTime;
                    if (m_AmPassedTime >= AutomataLastTime)
                    {
                        //运行无人机回收流程
                        if (AMTotalState != TotalStateOfAM.InCallBack)
                        {
                            AMCalledBack();
                        }
                    }
                }

                // Checks the state again because the recall just above may have left Idle within
                // this same frame.
                if (AMTotalState == TotalStateOfAM.Idle && IfSearchTargetBySelf)
                {
                    m_passedSearchTime += Time.deltaTime;
                    if (m_passedSearchTime >= SearchEnerBreakTime)
                    {
                        m_passedSearchTime = 0f;
                        SelfSearchTarget();
                    }
                }

                break;

            case TotalStateOfAM.Working:

                if (CallBackType == TypeOfCallBack.ByTime)
                {
                    m_AmPassedTime += Time.deltaTime;
                    if (m_AmPassedTime >= AutomataLastTime)
                    {
                        //运行无人机回收流程
                        if (AMTotalState != TotalStateOfAM.InCallBack)
                        {
                            AMCalledBack();
                        }
                    }
                }
                
                break;

            case TotalStateOfAM.InCallBack:
                break;
        }

    }
    #endregion

    #region 触发攻击
    /// <summary>
    /// 触发攻击
    /// </summary>
    public virtual void TriggerAttack()
    {
        // With an AtkAction present, the attack is handed to it and nothing else runs here.
        if (AtkAction)
        {
            AtkAction.OnExecute();
            return;
        }

        if (m_CanTriggerAtk && AMTotalState == TotalStateOfAM.Idle && IfSearchTargetBySelf)
        {
            SearchedTargetFlag = false;
        }
    }
    #endregion

    #region 结束攻击
    /// <summary>
    /// 结束攻击
    /// </summary>
    public virtual void AttackEnd()
    {
        // Marks the target as still held once an attack ends, for self-searching automata only.
        if (IfSearchTargetBySelf)
        {
            SearchedTargetFlag = true;
        }
    }
    #endregion

    #region 无人机自我搜索目标
    /// <summary>
    /// 无人机自我搜索目标
    /// </summary>
    public virtual void SelfSearchTarget()
    {
        // Results come back through the radar's UpdateTargetEvent to GetTargetAndStartAim.
        if (IfSearchTargetBySelf)
        {
            SearchedTargetFlag = false;
            Radar.StartSearchingTarget();
        }
    }
    #endregion

    #region 如果搜敌命中后的后续动作
    /// <summary>
    /// 如果搜敌命中后的后续动作
    /// </summary>
    public virtual void ActionIfSelfFindTarget()
    {
        if (AtkAction)
        {
            AtkAction.OnExecute();
        }
    }
    #endregion

    #region 从Player武器处获取发射物Prefab
    /// <summary>
    /// Follows the player's weapon, fire ability and current fire action. Returns null when that
    /// action breaks projectile toggling during work, its projectile prefab otherwise, and the
    /// previous value when any link in the chain is missing.
    /// </summary>
    public virtual Projectile.BasicProjectile GetProPreFromPlayerWeapon()
    {
        if (RelativePlayer.CurrentWeapon && RelativePlayer.CurrentWeapon.MyFireAb && RelativePlayer.CurrentWeapon.MyFireAb.CurrentFireAct)
        {
            AbActWeaponLaunchPro fireAct = RelativePlayer.CurrentWeapon.MyFireAb.CurrentFireAct.GetComponent<AbActWeaponLaunchPro>();

            if (fireAct)
            {
                if (fireAct.IfBreakToggleProAtkDuringWork)
                {
                    ProToLaunchThisTime = null;
                }
                else
                {
                    ProToLaunchThisTime = fireAct.TheProPre.GetComponent<Projectile.BasicProjectile>();
                }
            }
        }

        return ProToLaunchThisTime;
    }
    #endregion

    #region 生成特效动画
    public virtual EffectAnimObj SpawnEffectAnim(GameObject effectPre,Vector3 spawnPos, Vector3 towardV, TypeOfEffectRSort renderSortType)
    {
        if (effectPre == null)
        {
            return null;
        }

        Transform spawnedEffect = EffectPool.Spawn(effectPre);
        spawnedEffect.position = spawnPos;

        // Vector3.Angle returns an unsigned angle, and the z of the cross product gives the sign.
        // With right (1,0,0) and towardV (0,1,0), the angle is 90 and z is +1, so the effect turns
        // +90°; towardV (0,−1,0) turns it −90°.
        float angleToTarget = Vector3.Angle(spawnedEffect.right, towardV); 

        if (Vector3.Cross(spawnedEffect.right, towardV).z>0f)
        {
            spawnedEffect.rotation = Quaternion.Euler(new Vector3(0, 0, spawnedEffect.eulerAngles.z + angleToTarget));
        }
        else
        {
            spawnedEffect.rotation = Quaternion.Euler(new Vector3(0, 0, spawnedEffect.eulerAngles.z - angleToTarget));
        }

        // Expects the effect prefab to carry an EffectAnimObj.
        EffectAnimObj eao = spawnedEffect.GetComponent<EffectAnimObj>();
        switch (renderSortType)
        {
            case TypeOfEffectRSort.CoverAm:
                eao.AssignSpriteRenderSort(MySprite.sortingOrder + 5);
                break;
            case TypeOfEffectRSort.UnderAm:
                eao.AssignSpriteRenderSort(MySprite.sortingOrder - 5);
                break;
            case TypeOfEffectRSort.Bottom:
                eao.AssignSpriteRenderSort(-3);
                break;

            case TypeOfEffectRSort.Top:
                eao.AssignSpriteRenderSort(505);
                break;
        }

        return eao;
    }
    #endregion

    #region 回到主人身边
    /// <summary>
    /// 回到主人身边
    /// </summary>
    protected virtual void ReturnToOwner()
    {

    }
    #endregion

    #region 左右反转
    public enum FaceOfHorizon
    {
        Right,
        Left,
    }

    /// <summary>
    /// Mirrors the whole transform, children included, through the x scale. Y and z are forced back
    /// to 1.
    /// </summary>
    public virtual void FlipAttendant(FaceOfHorizon face)
    {
        HorizonFace = face;

        switch (face)
        {
            case FaceOfHorizon.Left:
                transform.localScale = new Vector3(-1f, 1f, 1f);
                break;

            case FaceOfHorizon.Right:
                transform.localScale = new Vector3(1f, 1f, 1f);
                break;
        }
    }
    #endregion

    #region 水平朝向目标
    public virtual void HorizonFaceToTarget()
    {

        if (MyTargetObj == null)
        {
            return;
        }

        m_ToTargetVec = (MyTargetObj.transform.position - transform.position).normalized;

        // The x sign of the unit vector decides the side. A target straight above or below gives a
        // dot of 0 and faces Left.
        float faceDot = Vector3.Dot(m_ToTargetVec, Vector3.right);

        if (faceDot>0f)
        {
            FlipAttendant(FaceOfHorizon.Right);
        }
        else
        {
            FlipAttendant(FaceOfHorizon.Left);
        }
    }
    #endregion

    #region 改变无人机自身方向
    /// <summary>
    /// 参数 towardV 例子：        m_ForwardVec = new Vector3(m_isFlipped, 0f, 0f);
    /// </summary>
    /// <param name="towardV"></param>
    public virtual void ChangeAMTowardVec(Vector3 towardV)
    {
        // Turns the object about z until transform.up points along towardV. With up (0,1,0) and
        // towardV (1,0,0), the cross product's z is −1 and the angle is 90, so z drops by 90° and
        // up ends up pointing right.
        float angleToTarget = Vector3.Angle(transform.up, towardV);
        if (Vector3.Cross(transform.up, towardV).z > 0f)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.localEulerAngles.z + angleToTarget));
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.localEulerAngles.z - angleToTarget));
        }
    }
    #endregion

    #region 暂时中止工作（预备用于无人机被震飞缓冲事件，保证无人机的动作不会中断执行产生的延时）

    /// <summary>
    /// Suspends movement, attack and every special action without changing AMTotalState.
    /// </summary>
    public virtual void SuspendWorking()
    {
        MovementAction.OnSuspendFunction();
        AtkAction.OnSuspendFunction();

        for (int i = 0; i < SpecialActionsList.Count; i++)
        {
            SpecialActionsList[i].OnSuspendFunction();
        }
    }

    #endregion

    #endregion

    #region 无人机状态机

    #region 无人机特殊状态
    public virtual void AMCallOutBySpecialState()
    {

    }
    #endregion

    #region 总体实时状态机

    /// <summary>
    /// 无人机召唤
    /// </summary>
    public virtual void AMCalledOut()
    {
        // The player registers the automata before the animation starts. Without a call animation,
        // the state goes from InCallOut to Idle within this call.
        AMTotalState = TotalStateOfAM.InCallOut;

        if (RelativePlayer)
        {
            RelativePlayer.AddAmToMyAutomata(this);
        }

        if (IfHasCallAnim)
        {
            AmAnimator.SetBool("CalledOut", true);
        }
        else
        {
            OnCalledOutEnd();//无召唤动画直接执行结束动画
        }
    }

    /// <summary>
    /// 使无人机进入召回
    /// </summary>
    public virtual void AMCalledBack()
    {
        // The state changes first so OnLifeTime stops timing and searching. Then movement, attack
        // and special actions are ended before the animation or the direct end handler runs.
        AMTotalState = TotalStateOfAM.InCallBack;

        //结束所有规划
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
            // Relies on the state cached by Update. A state that is neither tagged Idle nor
            // already named CallBack is cut off by playing CallBack from its start, while an
            // Idle-tagged state is left to the CalledBack parameter.
            if (!AmAnimStateInfo.IsTag("Idle") && !AmAnimStateInfo.IsName("CallBack"))
            {
                AmAnimator.Play("CallBack", 0, 0f);
            }
        }
        else
        {
            OnCalledBackEnd();//无召回动画直接执行回收动画结束函数
        }
    }

    /// <summary>
    /// 无人机被召唤准备事项
    /// </summary>
    public virtual void OnCalledOutStart()
    {

    }

    /// <summary>
    /// 无人机被召唤完成
    /// </summary>
    public virtual void OnCalledOutEnd()
    {
        // Clears the CalledOut flag, enters Idle, and lets the player run its summon triggers and
        // passives that depend on the automata count.
        if (IfHasCallAnim)
        {
            AmAnimator.SetBool("CalledOut", false);
        }

        AMTotalState = TotalStateOfAM.Idle;

        if (RelativePlayer)
        {
            RelativePlayer.TriggerOnSummonAM(this);
            RelativePlayer.TriggerLTWPAbByAmNum();
        }
    }

    /// <summary>
    /// 无人机被执行匿名执行函数组
    /// </summary>
    public virtual void OnAtkAnimStart()
    {

    }
    /// <summary>
    /// 主动执行匿名函数组
    /// </summary>
    public virtual void ExecuteAtk()
    {
        // The attack happens first, then the passives that trigger on attack.
        if (AtkAction)
        {
            AtkAction.ExecuteAttack();
        }
        TriggerOnAtkLocPAb();
    }
    /// <summary>
    /// 主动执行匿名函数组
    /// </summary>
    public virtual void OnAtkAnimEnd()
    {
        // Clears Fire and returns to Idle before AtkAction.OnAtkComplete, so the action sees an
        // idle automata.
        AmAnimator.SetBool("Fire", false);
        AMTotalState = TotalStateOfAM.Idle;

        if (AtkAction)
        {
            AtkAction.OnAtkComplete();
        }
    }

    /// <summary>
    /// 无人机被召回准备事项
    /// </summary>
    public virtual void OnCalledBackStart()
    {

    }

    /// <summary>
    /// 无人机被召回完成
    /// </summary>
    public virtual void OnCalledBackEnd()
    {
        // Passives are released first, while m_AbPool is still in use. The animator flags are
        // reset so the next spawn does not start inside a recall.
        FailureAllLocalTPAb();

        AMTotalState = TotalStateOfAM.Inactived;

        if (IfHasCallAnim)
        {
            AmAnimator.SetBool("CalledBack", false);
            AmAnimator.SetBool("Fire", false);
            AmAnimator.SetBool("CalledOut", false);
        }
        
        if (RelativePlayer)
        {
            RelativePlayer.RemoveAmFromMyAutomata(this);
        }

        // The IsSpawned check keeps a second call from despawning the object again.
        if (MetalMindGameManager.GMInstance.AutomataPool.IsSpawned(transform))
        {
            MetalMindGameManager.GMInstance.AutomataPool.Despawn(transform);
        }

        switch (SummonerType)
        {
            case TypeOfSummoner.AbAction:

                if (RelativeAbAct)
                {
                    RelativeAbAct.OnSpawnedAmDespawn(this);
                }

                break;
        }        

        // The notifications below still need the relation fields, which is why they are cleared
        // only at the very end.
        if (RelativeBEAAb)
        {
            RelativeBEAAb.OnMyAmCalledBack(this);
        }

        if (RelativePlayer)
        {
            RelativePlayer.TriggerOnRecycleAM(this);
            RelativePlayer.TriggerLTWPAbByAmNum();
        }

        Summoner = null;
        RelativeAbAct = null;
        RelativeBEAAb = null;
        RelativeAvatar = null;
        RelativePlayer = null;
    }


    /// <summary>
    /// 执行声明在Automata里的各类特殊事件（Automata自定义的）
    /// //自行在各特殊行为脚本中声明并重载执行函数OnExecute及後續操作
    /// </summary>
    /// <param name="index"></param>
    public virtual void OnCallSpecialAction(int index)
    {
        // Runs OnInitFunction and then OnExecute on the entry at index only. An index outside the
        // list matches nothing and does nothing.
        for (int i = 0; i < SpecialActionsList.Count; i++)
        {
            if (i != index)
            {
                continue;
            }
            SpecialActionsList[i].OnInitFunction();
            SpecialActionsList[i].OnExecute();
        }
    }

    /// <summary>
    /// 主人进入新房间
    /// </summary>
    public virtual void OnOwnerEnterNewRoom()
    {
        // Recalls only when the automata has a stored room, the option is on, and the player's
        // current room differs from the room recorded at InitAutomata.
        if (RelativeDungRoom && IfCallBackWhenOwnerEnterNewRoom == true)
        {
            if (RelativeDungRoom != RelativePlayer.RelativeDungRoom)
            {
                AMCalledBack();
            }
        }
    }

    #endregion

    #region UI信号状态机

    #endregion

    #endregion
}
