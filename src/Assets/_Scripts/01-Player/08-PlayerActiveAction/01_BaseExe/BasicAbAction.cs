/*
 * Carries the shared state and the run pipeline for one ability action, which can be bound to an
 * ability, a gizmo or a trap. TotalInitAbAction or TotalInitForGizmos links the owners and sets
 * the owner-requirement flags, picks the object pools, initializes every condition and then marks
 * the action ReadyOrFinished. A trigger source pushes its context in through a GetParaBy method
 * and then calls ReadyToExeAction. That call has CheckExeCondition combine a chance roll, the
 * condition list, a subclass check, owner presence, owner alive state and a circular-trigger guard
 * into ConditionOfExe, and then it runs either ExecuteAction or OnDidntPassExeCondition. Helper
 * methods spawn pooled effects with a chosen sort order and search for a random reachable point
 * near a target; subclasses fill in the virtual hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using PathologicalGames;

public class BasicAbAction : MonoBehaviour
{
    //所处的Ability对象的关联信息
    [HideInInspector]
    public BasicPassiveAbility.TypeOfTriggerAction TriggerTypeActWillDirectCause;  //当前Action会直接导致的触发器类型
    /// <summary>
    /// Set by TotalInitAbAction and cleared to null by TotalInitForGizmos, so gizmo-bound actions
    /// have no ability.
    /// </summary>
    [HideInInspector]
    public BasicAbility RelativeAb;
    /// <summary>
    /// Non-null only when the ability's type is Passive; its presence turns on both the chance roll
    /// in CheckExeCondition and the circular-trigger check.
    /// </summary>
    [HideInInspector]
    public BasicPassiveAbility RelativePAb;
    [HideInInspector]
    public BasicWeaponFireAb RelativeWeaponFireAb;
    [HideInInspector]
    public BasicBEActiveAb RelativeBEAAb;
    [HideInInspector]
    public EnemyAbility.BasicEnemyAbility RelativeEnemyAb;
    [HideInInspector]
    public TrapAbility.BasicTrapAbility RelativeTrapAb;

    [HideInInspector]
    public BasicAvatar MyAvaOwner;   //该Action所对应的Ava对象
    [HideInInspector]
    public Player MyPlayer;  //该Action所对应的Player对象
    [HideInInspector]
    public Enemy MyEnemy;   //该Action所对应的Enemy对象
    [HideInInspector]
    public Automata MyAutomata;

    [HideInInspector]
    public BodyEquipment RelativeBodyEq;   //该Action所对应的BodyEquip对象
    [HideInInspector]
    public Weapon.BasicWeapon RelativeWeapon;   //该Action所对应的Weapon对象
    [HideInInspector]
    public BasicGizmos RelativeGizmos; //该Action所对应的Gizmos
    [HideInInspector]
    public BasicTrap RelativeTrap;



    //刷新逻辑上的参数
    [Tooltip("是否受存在执行几率")]
    public bool IfHasExeChance = false;//是否会受执行几率影响

    /// <summary>
    /// For a passive ability, a main action skips the chance roll entirely, so ExecuteChance
    /// affects only sub-actions.
    /// </summary>
    [HideInInspector]
    public bool IsMainAction = true; //是否是该被动能力的主行为
    /// <summary>
    /// Compared against Random.Range(0,1): with 0.3, a roll of 0.25 passes and a roll of 0.4 fails.
    /// </summary>
    [Tooltip("执行该行为的几率")]
    public float ExecuteChance = 1f;

    /// <summary>
    /// Recomputed at the start of every CheckExeCondition, so no earlier roll carries over.
    /// </summary>
    protected bool IfPassExeChance = true;


    /// <summary>
    /// Both initializers set this to ReadyOrFinished as their last step.
    /// </summary>
    [HideInInspector]
    public StateOfAbAction AbActionState = StateOfAbAction.Inactived;  //初始状态为未激活
    public enum StateOfAbAction
    {
        Inactived,
        ReadyOrFinished,
        Running
    }


    //多态传入的参数
    //受到100%触发后，创建出的Pro的信息
    [HideInInspector]
    public List<Projectile.BasicProjectile> LaunchedProThisAtk;

    //由Ava自身HP受攻击/HP被空HPCost为负等情况触发
    [HideInInspector]
    public BasicAvatar AvaOwnerAtked;//该Ava自身被攻击，导致扳机被触发
    /// <summary>
    /// Filled by GetParaByDmgOtherTrigger and also by GetParaByAmCauseDmg.
    /// </summary>
    [HideInInspector]
    public int OwnerCausedDmgV;   //数字:dmgV是该角色HP被指定的changeHPCost所致，表示被空HPCost伤害，数字:aPos是该角色被攻击的坐标
    [HideInInspector]
    public Vector3 PosOwnerAtked;   //数字:是由对方的Proectile的DmgPos所决定的

    //Ava击中其它目标时多态传入，MyAva.CallInsideTrigger.ProHitSomeOne
    [HideInInspector]
    public Projectile.BasicProjectile ProWhichHitTarget;   //造成该Ava受击效果的对方的Pro

    //Ava受伤时多态传入，Ava.BeAttacked
    [HideInInspector]
    public BasicAvatar AvaWhoAtkOwner;   //被哪个对方Ava攻击了
    [HideInInspector]
    public int DmgValueTaken;   //对方造成了多少伤害

    //击杀时多态传入
    [HideInInspector]
    public Enemy EnemyWhoPlayerKilled;  //被击杀的目标Enemy

    //Player的主武器交换时
    [HideInInspector]
    public Weapon.BasicWeapon ExchTargertWeapon;   //主武器交换前的该武器

    //武器过热时多态传入，Weapon.BasicWeapon.CauseOverheatSystem
    [HideInInspector]
    public Weapon.BasicWeapon OverHeatWeapon;   //过热的武器
    /// <summary>
    /// Set together with HeatRateWhenExchange by GetParaByWeaponTrigger.
    /// </summary>
    [HideInInspector]
    public float HeatValueWhenExchange;
    [HideInInspector]
    public float HeatRateWhenExchange;

    //有BodyEquip技能被触发时多态传入，MyBodyEq.CallIner_ExcuteInnerTrigger
    [HideInInspector]
    public BodyEquipment ReleasingBodyE;     //发动本次效果的BodyEq
    [HideInInspector]
    public float SkillElecCost;    //BodyEq技能造成的Elec损耗

    //Player的Flame技能会触发
    [HideInInspector]
    public Enemy EnemyHurtByDot;     //该dot作用的对象，由Player.Flame那里的Dot传入


    //敌人的自动程序中的RelativeTrigger
    [HideInInspector]
    public Automata TheTriggerAm;






    //在本脚本中会用到的池子
    protected PathologicalGames.SpawnPool ProPool;
    /// <summary>
    /// Each pool field is filled lazily by CheckAssignPools and is kept once it is non-null.
    /// </summary>
    protected PathologicalGames.SpawnPool EffectPool;
    protected PathologicalGames.SpawnPool GizmosPool;
    protected PathologicalGames.SpawnPool BuffPool;
    protected PathologicalGames.SpawnPool AudioPool;
    protected SpawnPool GPComponentPool;

    /// <summary>
    /// Holds the most recent effect from either spawn helper and is overwritten on each spawn.
    /// </summary>
    protected GameObject m_SpawnedEffectObj;
    protected EffectAnimObj m_SpawnedEffectAnim;


    //-----------------------事件 委托--------------------------
    public delegate void AfterExecuteAct();  //“完成某种效果”时会触发的事件委托
    /// <summary>
    /// Cleared in OnDespawned, so handlers from one spawn of a pooled object are not carried into
    /// the next.
    /// </summary>
    public event AfterExecuteAct AfterExeActEvent;  //“完成某种效果”时会触发的事件委托

    public delegate void OnActCompleted();  //“这个Act执行完毕”时会触发的事件委托
    /// <summary>
    /// Raised by CompleteAction.
    /// </summary>
    public event OnActCompleted OnActCompletedEvent;  //“这个Act执行完毕”时会触发的事件委托


    //执行该行为时需要检测的条件
    [Tooltip("各执行前须检测的条件")]
    public List<AbActCondt.AbActCondition> ConditionsList;  //触发必要条件集



    //生成特效时的类型
    public enum TypeOfEffectRenderSort
    {
        AtTop, AtBottom, CoverOwner
    }


    //该执行是否需要Ava类的Owner
    [Tooltip("该Act的执行是否需要Ava类的Owner")]
    public bool IfNeedAvaOwner = true;
    [Tooltip("")]
    public bool IfNeedPlayerOwner = true;
    [Tooltip("是否需要Owner存活状态")]
    public bool IfNeedOwnerAlive = true;

    /// <summary>
    /// Result of the last CheckExeCondition; ReadyToExeAction reads it right after computing it.
    /// </summary>
    [HideInInspector]
    public bool ConditionOfExe = true;




    //一些功能性行为会用到的属性
    protected Vector3 RayStartPos;
    [HideInInspector]
    public Vector3 DecidedPosThisTime;

    protected bool IfPassedFinalGetPointDetect = false;
    /// <summary>
    /// Attempt counter for RandomAPosArroundTargetPos, reset at each call.
    /// </summary>
    protected int m_DetectCount;
    protected bool m_IfOutTimeLimit;
    protected NavMeshAgent myOwnerAvaAgent;

    /// <summary>
    /// The ray starts this far behind the point on the negative z side and spans 1.1 times the
    /// distance, so from z = -10 it reaches z = +1.
    /// </summary>
    protected float HeightOfRayDetect = 10f;    //位置检测的射线高度
    protected LayerMask RayDetectLM = 4458496;  //射线检测下落点的层
    /// <summary>
    /// RandomAPosArroundTargetPos gives up after this many samples.
    /// </summary>
    protected int MaxSearchTimes = 50;
    protected LayerMask VolumeDetectLM = 4196352;    //体积探测的层
    [HideInInspector]
    public List<GameObject> RayHitGoList = new List<GameObject>();   //当前射线探测到的碰撞物体





    //Mono
    protected virtual void Awake()
    {
        
    }
    protected virtual void OnSpawned()
    {
    }
    protected virtual void OnDespawned()
    {
        // Drops every subscriber when the object goes back to its pool.
        AfterExeActEvent = null;
        OnActCompletedEvent = null;
    }






    //初始化
    public virtual void TotalInitAbAction(BasicAbility ab)
    {
        //先检测触发后直接导致的触发类型
        CheckDirectCauseTriggerType();

        //关联 Ability
        RelativeAb = ab;
        //关联 PAb
        RelativePAb = null;
        //关联 BEAAb
        RelativeBEAAb = null;
        //关联 EnAb
        RelativeEnemyAb = null;
        //关联 TrAb
        RelativeTrapAb = null;

        //关联 Owner Ava
        MyAvaOwner = null;
        //关联 Owner Player
        MyPlayer = null;
        //关联 Owner Enemy
        MyEnemy = null;
        //关联 Owner Automata
        MyAutomata = null;


        //关联 RelativeBodyEq
        RelativeBodyEq = null;

        //关联 RelativeWeapon
        RelativeWeapon = null;

        //关联 RelativeGi
        RelativeGizmos = null;

        //关联 RelativeTrap
        RelativeTrap = null;



        //根据 Ability的类型关联对应的 Ability
        switch (RelativeAb.AbilityTotalType)
        {
            //关联 PAb
            case BasicAbility.TotalTypeOfAbility.Passive:
                // A passive ability leaves the three owner flags as set in the Inspector.
                RelativePAb = RelativeAb.GetComponent<BasicPassiveAbility>();
                break;

            //关联 WeaponFireAb
            case BasicAbility.TotalTypeOfAbility.WeaponFireAb:
                // Weapon-fire and body-equipment abilities require both an avatar owner and a
                // player owner, and they also link the owning weapon or equipment.
                RelativeWeaponFireAb = RelativeAb.GetComponent<BasicWeaponFireAb>();
                RelativeWeapon = RelativeWeaponFireAb.MyWeaponOwner;
                IfNeedAvaOwner = true;
                IfNeedPlayerOwner = true;
                break;

            //关联 BodyEqActiveAb
            case BasicAbility.TotalTypeOfAbility.BodyEqActiveAb:
                RelativeBEAAb = RelativeAb.GetComponent<BasicBEActiveAb>();
                RelativeBodyEq = RelativeBEAAb.MyBodyEqOwner;
                IfNeedAvaOwner = true;
                IfNeedPlayerOwner = true;
                break;

            //关联 EnemyAbility
            case BasicAbility.TotalTypeOfAbility.EnemyAbility:
                // An enemy ability requires an avatar owner but not a player owner.
                RelativeEnemyAb = RelativeAb.GetComponent<EnemyAbility.BasicEnemyAbility>();
                IfNeedAvaOwner = true;
                IfNeedPlayerOwner = false;
                break;

            //关联 TrapAbility
            case BasicAbility.TotalTypeOfAbility.TrapAbility:
                RelativeTrapAb = RelativeAb.GetComponent<TrapAbility.BasicTrapAbility>();
                // A trap ability clears all three owner requirements, including the alive check.
                IfNeedAvaOwner = false;
                IfNeedPlayerOwner = false;
                IfNeedOwnerAlive = false;
                break;
        }

        //只要 Ability的 Ava不为空,则把Ability的 Ava给到 ExcueAct
        if (RelativeAb.MyAvaOwner)
        {
            // The owner copies run after the switch, so their flag changes override it.
            MyAvaOwner = RelativeAb.MyAvaOwner;
        }

        //只要 Ability的 Player不为空,则把Ability的 Player给到 ExcueAct
        if (RelativeAb.MyPlayerOwner)
        {
            MyPlayer = RelativeAb.MyPlayerOwner;
        }

        //只要 Ability的 Enemy不为空,则把Ability的 Enemy给到 ExcueAct
        if (RelativeAb.MyEnemyOwner)
        {
            MyEnemy = RelativeAb.MyEnemyOwner;
            // An enemy owner always drops the player-owner requirement, whatever the ability type.
            IfNeedPlayerOwner = false;
        }

        //只要 Ability的 Automata不为空,则把Ability的 Automata给到 ExcueAct
        if (RelativeAb.MyAutomataOwner)
        {
            MyAutomata = RelativeAb.MyAutomataOwner;
        }



        //只要 Ability的 Trap不为空,则把Ability的 MyTrapOwner给到 ExcueAct
        if (RelativeAb.MyTrapOwner)
        {
            RelativeTrap = RelativeAb.MyTrapOwner;
            // A trap owner clears all three requirements even if the switch set them.
            IfNeedAvaOwner = false;
            IfNeedPlayerOwner = false;
            IfNeedOwnerAlive = false;
        }




        // Pools are assigned before the conditions and InitAbActionProperty run, so that subclass
        // setup can already spawn from them.
        CheckAssignPools();

        //执行前置条件委托
        for (int i = 0; i < ConditionsList.Count; i++)
        {
            // ConditionsList must be non-null; each condition is handed this action so it can read
            // the action's links.
            ConditionsList[i].Init(this);
        }

        InitAbActionProperty();

        // The action is marked ready only after every link, pool and condition is in place.
        AbActionState = StateOfAbAction.ReadyOrFinished;

    }



    //给Gizmos的初始化
    public virtual void TotalInitForGizmos(BasicGizmos giz)
    {
        //先检测触发后直接导致的触发类型
        CheckDirectCauseTriggerType();

        //关联 Ability
        RelativeAb = null;
        //关联 PAb
        RelativePAb = null;
        //关联 EnAb
        RelativeEnemyAb = null;
        //关联 TrAb
        RelativeTrapAb = null;

        //关联 Owner Ava
        MyAvaOwner = giz.MyOwner;
        //关联 Owner Player
        MyPlayer = giz.MyPlayer;
        //关联 Owner Enemy
        MyEnemy = giz.MyEnemy;
        //关联 Owner Automata
        MyAutomata = null;


        //关联 RelativeBodyEq
        RelativeBodyEq = null;

        //关联 RelativeWeapon
        RelativeWeapon = null;

        //关联 RelativeGi
        RelativeGizmos = giz;

        //关联 RelativeTrap
        RelativeTrap = null;


        // A gizmo action requires an avatar owner but not a player; IfNeedOwnerAlive keeps its
        // current value.
        IfNeedAvaOwner = true;
        IfNeedPlayerOwner = false;


        CheckAssignPools();

        //执行前置条件委托
        for (int i = 0; i < ConditionsList.Count; i++)
        {
            ConditionsList[i].Init(this);
        }

        InitAbActionProperty();

        AbActionState = StateOfAbAction.ReadyOrFinished;
    }



    //检测该Action本身是否会明确触发某一triggerType
    protected virtual void CheckDirectCauseTriggerType()
    {
        // Subclasses override this to declare the trigger type they cause; leaving it Null
        // disables the circular-trigger check.
        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.Null;//给默认值
    }
    //检测池子根据执行对象，分配给正确的池子
    protected virtual void CheckAssignPools()
    {
        //确认应该使用的Pro的池子
        if (ProPool == null)
        {
            // The player-or-enemy choice is made only at first assignment, because the pool is not
            // replaced later.
            if (MyPlayer)
            {
                ProPool = MetalMindGameManager.GMInstance.PlayerProjectilePool;  //生成玩家的pro时用玩家的pro池子
            }
            else
            {
                ProPool = MetalMindGameManager.GMInstance.EnermyProjectilePool;  //生成敌人的pro时用敌人的pro池子
            }
        }

        //确认应该使用的Effect的池子
        if (EffectPool == null)
        {
            EffectPool = MetalMindGameManager.GMInstance.EffectPool;
        }

        //确认应该使用的Gizmos的池子
        if (GizmosPool == null)
        {
            GizmosPool = MetalMindGameManager.GMInstance.GizmosPool;
        }

        //确认应该使用的Buff的池子
        if (BuffPool == null)
        {
            BuffPool = MetalMindGameManager.GMInstance.BuffPool;
        }


        //确认应该使用的Audio的池子
        if (AudioPool == null)
        {
            AudioPool = MetalMindGameManager.GMInstance.AudioPool;
        }

        //确认应该使用的GPComponent的池子
        if (GPComponentPool == null)
        {
            GPComponentPool = MetalMindGameManager.GMInstance.GPComponentPool;
        }
    }
    //初始化 依赖于 AbAction属性的元素（例如 Pro的Go，Effect，地板交互层等等）
    public virtual void InitAbActionProperty()
    { 

    }


    //====================多态传入的参数=======================
    //Ava进攻后造成OnAtk触发时
    public virtual void GetParaByOwnerAtkTrigger(List<Projectile.BasicProjectile> proList)
    {
        // Stores the caller's list reference itself.
        this.LaunchedProThisAtk = proList;
    }

    //Ava击中其它目标时多态传入，Owner.BasicProjectile.AllytriggerOnAtk
    public virtual void GetParaByDmgOtherTrigger(BasicAvatar avaBeAtked, int causedDmgV, Vector3 posOwnerAtked)
    {
        this.AvaOwnerAtked = avaBeAtked;
        this.OwnerCausedDmgV = causedDmgV;
        this.PosOwnerAtked = posOwnerAtked;
    }

    //Ava击杀目标时多态传入，MyAva.CallInsideTrigger.KillSomeOne
    /// <summary>
    /// 击杀时会执行的方法
    /// </summary>
    /// <param name="avaBeKilled">被击杀的目标</param>
    public virtual void GetParaByKillOtherTrigger(BasicAvatar avaBeKilled)
    {
        // GetComponent returns null for a non-enemy avatar; in that case, and when the enemy has
        // no recorded projectile, ProWhichHitTarget keeps its previous value.
        EnemyWhoPlayerKilled = avaBeKilled.GetComponent<Enemy>();
        if (EnemyWhoPlayerKilled && EnemyWhoPlayerKilled.ProHurtMeThisTime) 
            ProWhichHitTarget = EnemyWhoPlayerKilled.ProHurtMeThisTime; //把杀死该Enemy的最后一击pro传递出去
    }

    //Ava自身的Pro击中目标时多态传入，MyPro.AllytriggerHitAva
    /// <summary>
    /// 获取Ava自身Pro击中目标时的参数信息
    /// </summary>
    /// <param name="hittedAva">被命中的Ava</param>
    /// <param name="thePro">释放的Pro</param>
    /// <param name="hitPos">命中的Pos</param>
    public virtual void GetParaByOwnerProHitAva(BasicAvatar hittedAva, Projectile.BasicProjectile thePro, Vector3 hitPos)
    {
        this.AvaOwnerAtked = hittedAva;
        this.ProWhichHitTarget = thePro;
        this.PosOwnerAtked = hitPos;
    }


    //Ava受伤时多态传入，Ava.BeAttacked
    /// <summary>
    /// Ava自身受到伤害时回调
    /// </summary>
    /// <param name="avaAtkedOwner">攻击Ava自己的Ava</param>
    /// <param name="dmgV">受到的伤害结果</param>
    public virtual void GetParaByBeHittedTrigger(BasicAvatar avaAtkedOwner, int dmgV)
    {
        AvaWhoAtkOwner = avaAtkedOwner;
        DmgValueTaken = dmgV;
    }


    //Player操作前的武器，切换武器时多态传入„„MyPlayer.CallWeaponInnerSystem.ExchangeWeapon
    public virtual void GetParaByWeaponTrigger(Weapon.BasicWeapon bw, float heatV, float heatRate)
    {
        ExchTargertWeapon = bw;
        // The same weapon is stored both as the weapon being swapped and as the overheated weapon.
        OverHeatWeapon = bw;
        HeatValueWhenExchange = heatV;
        HeatRateWhenExchange = heatRate;
    }


    //BodyEq被触发时多态传入，MyBodyEq.CallIner_ExcuteInnerTrigger
    /// <summary>
    /// 是由BodyEq的自动程序触发的参数信息
    /// </summary>
    /// <param name="be">对应的BodyEq</param>
    /// <param name="elecCost">释放bodyEq技能所消耗的Elec</param>
    public virtual void GetParaByBodyEquipTrigger(BodyEquipment be, float elecCost)
    {
        ReleasingBodyE = be;
        SkillElecCost = elecCost;
    }

    //Player的火焰技能导致的Dot
    /// <summary>
    /// 是Player的火焰技能导致的Dot
    /// </summary>
    /// <param name="enemyInDot">收到伤害的目标</param>
    public virtual void GetParaByPlayersFlameDot(Enemy enemyInDot)
    {
        EnemyHurtByDot = enemyInDot;
    }



    //获取AutomataTrigger
    /// <summary>
    /// 是由Automata的自动程序触发的参数信息
    /// </summary>
    /// <param name="am">对应的自动程序</param>
    public virtual void GetParaByRelativeAutomata(Automata am)
    {
        TheTriggerAm = am;
    }

    //Automata触发伤害时获取AutomataTrigger
    /// <summary>
    /// 是由Automata的自动程序触发的参数信息
    /// </summary>
    /// <param name="am">对应的自动程序</param>
    public virtual void GetParaByAmCauseDmg(Automata am, BasicAvatar targetAva, int dmgV)
    {
        TheTriggerAm = am;
        AvaOwnerAtked = targetAva;
        OwnerCausedDmgV = dmgV;
    }












    protected virtual void Start()
    {

    }
    protected virtual void Update()
    {

    }
    protected virtual void FixedUpdate()
    {

    }


    //--------------------执行行为的必要方法----------------------
    public virtual void ReadyToExeAction()
    {
        // Pools are checked again on every run, in case they were never assigned.
        CheckAssignPools();
        CheckExeCondition();
        // Exactly one of the two paths runs per call.
        if (ConditionOfExe)
        {
            ExecuteAction();
        }
        else
        {
            OnDidntPassExeCondition();
        }
    }

    protected virtual void OnDidntPassExeCondition()
    {
    }

    public virtual void CheckExeCondition()
    { 
        //如果是被动，则该行为是主行为，或子行为都需要判断是否通过几率检测
        if (RelativePAb)
        {
            // Starts as failed, and each branch below decides the result.
            IfPassExeChance = false;
            //如果是主行为
            if (IsMainAction)
            {
                IfPassExeChance = true;
            }
            else if (IfHasExeChance)// 如果是子行为，且指定了几率参数
            {
                // Reached only for a passive sub-action that has IfHasExeChance set.
                float tempRandomNum = UnityEngine.Random.Range(0.0f, 1.0f);
                //如果随机到小于可能性
                if (tempRandomNum < ExecuteChance)
                {
                    IfPassExeChance = true;
                }
                else
                {
                    IfPassExeChance = false;//不通过几率
                }
            }
            else//其它情况都通过几率检测
            {
                IfPassExeChance = true;
            }
        }
        else//如果不是PAblity，则不检测该条件，直接通过
        {
            IfPassExeChance = true;
        }




        //判断若需要Ava类Owner，则是否有Owner
        //如果不需要，则已经通过检测NeedAvaOwner 检测了 
        bool IfPassNeedAvaOwner = false;
        // Each later check replaces the earlier result: a required player owner makes the outcome
        // depend only on MyPlayer, and an enemy ability makes it depend only on MyEnemy.
        if (IfNeedAvaOwner)
        {
            IfPassNeedAvaOwner = MyAvaOwner == null ? false : true;
            //如果需要Player Owner ，则还必须有Player Owner
            if (IfNeedPlayerOwner)
            {
                IfPassNeedAvaOwner = MyPlayer == null ? false : true;
            }

            //EnemyAblity，则增加
            if (RelativeEnemyAb)
            {
                IfPassNeedAvaOwner = MyEnemy == null ? false : true;
            }
        }
        else
        {
            IfPassNeedAvaOwner = true;
        }





        //判断Owner是否是Dead状态
        bool IfPassOwnerAvaNotDeadState = true;
        if(IfPassNeedAvaOwner)//如果已经通过IfPassNeedAvaOwner 检测，再检测是否是Dead
        {
            // The dead-state check runs only when the owner check passed and an alive owner is
            // required.
            if (IfNeedOwnerAlive)
            {
                if (MyAvaOwner.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
                {
                    IfPassOwnerAvaNotDeadState = false;
                }
            } 
        }








        //最后检测本身会导致循环触发的问题
        bool IfWillCauseCircleTrigger = CheckIfCauseCircleTrigger();




        //需满足通过（几率检测 && 个性条件检测 && 基本条件检测 && 必要Ava类Owner检测） && 不会导致循环触发
        if (IfPassExeChance && CheckBaseExtraCondition() && CheckSpecificExtraCond() && IfPassNeedAvaOwner && IfPassOwnerAvaNotDeadState && !IfWillCauseCircleTrigger)
        {
            // Because && short-circuits, a failed chance roll stops CheckBaseExtraCondition and
            // CheckSpecificExtraCond from running at all; the circular-trigger check has already
            // run above.
            ConditionOfExe = true;
        }
        else
        {
            ConditionOfExe = false;
        }
            
    }



    //检测是否会出现循环自动触发的问题，若出现则返回 true
    public virtual bool CheckIfCauseCircleTrigger()
    { 
        //如果是被Weapon，PartA调用下触发的技能，则不会检测
        if (RelativeBodyEq || RelativeEnemyAb)
        {
            // Actions linked to body equipment or to an enemy ability never report a circular
            // trigger.
            return false;
        }


        bool IfCauseCircleTrigger = false;
        bool IfCircleTriggerReason01 = false;
        bool IfCircleTriggerReason02 = false;

        //先检测被动是否和该Act直接导致的触发类型一致
        if (RelativePAb && RelativePAb.TriggerActionType != BasicPassiveAbility.TypeOfTriggerAction.Null && RelativePAb.TriggerActionType != BasicPassiveAbility.TypeOfTriggerAction.OnEquiped && TriggerTypeActWillDirectCause != BasicPassiveAbility.TypeOfTriggerAction.Null)
        {
            // "情况01"：则判断被动被触发的类型和当前Act会直接导致的类型一致时
            if (RelativePAb.TriggerActionType == TriggerTypeActWillDirectCause)
            {
                // Case 01 example: a passive ability triggered by a given type owns an action that
                // itself causes that same type.
                IfCircleTriggerReason01 = true;
                Debug.Log("危！---循环触发 情况01。。。 行为："+ name);
            }


            // "情况02"：Act会直接导致的触发类型，在被已经被装备的PAbAct中检测到，
            if (MyAvaOwner)
            {
                // Case 02 is left to the owner avatar, which checks this action against its other
                // equipped passive abilities.
                IfCircleTriggerReason02 = MyAvaOwner.CheckIfWillCausePAbCircleTrigger(this);
                if (IfCircleTriggerReason02)
                {
                    Debug.Log("危！---循环触发 情况02。。。 行为：" + name);
                }
            }



            //满足以上两种情况之一，则判断会导致循环触发，不执行该行为
            if (IfCircleTriggerReason01 || IfCircleTriggerReason02)
            {
                Debug.Log("危！ 行为：" + name + "  将构成循环触发，不执行");
                IfCauseCircleTrigger = true;
            }
        }

        // True only when the passive filter above matched and at least one case held.
        return IfCauseCircleTrigger;
    }



    //特殊条件检测方法
    protected virtual bool CheckSpecificExtraCond()
    {
        return true;
    }

    //基础条件检测方法
    protected bool CheckBaseExtraCondition()
    {
        // Every condition must pass, and an empty list passes because 0 equals 0; CheckCondition
        // is called on each condition even after one has failed.
        int numOfPassedCond = 0;

        for(int i = 0; i < ConditionsList.Count; i++)
        {
            ConditionsList[i].CheckCondition();
            if(ConditionsList[i].IfPassCond == true)
            {
                numOfPassedCond++;
            }
        }

        if(numOfPassedCond == ConditionsList.Count)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    protected virtual void ExecuteAction()
    {

    }

    public virtual void FailureAction()//action执行失败，类似于成功的执行OnExute方法
    {

    }

    public virtual void SuspendAction()//action中断，在BE中会被停止
    {

    }

    public virtual void CompleteAction()//action完成,不会也不需要执行OnExute方法
    {
        // Raises the completion event only when it has subscribers.
        if (OnActCompletedEvent != null)
        {
            OnActCompletedEvent();
        }
    }

    //动效生成 贴附在Player Avatar身上
    protected virtual EffectAnimObj SpawnEffectAttachtoAvaPos(GameObject effectPre, BasicAvatar targetAva, int posTypeIndex, TypeOfEffectRenderSort effectSortType)
    {
        //生成effectPre，并赋值给m_EffectGo
        Transform tempPosForEffectGo = EffectPool.Spawn(effectPre);

        //设置生成的effect的位置
        switch (posTypeIndex)
        {
            // Index 0, 1 and 2 attach the effect to the top, center and bottom anchors; any other
            // index leaves the effect unparented at its spawn transform.
            case 0:
                tempPosForEffectGo.parent = targetAva.VEffectTrans_Top;
                break;
            case 1:
                tempPosForEffectGo.parent = targetAva.VEffectTrans_Center;
                break;
            case 2:
                tempPosForEffectGo.parent = targetAva.VEffectTrans_Bottom;
                break;
        }
        // Zeroes the local position so the effect sits exactly on the chosen anchor.
        tempPosForEffectGo.localPosition = new Vector3(0, 0, 0);

        //设置特效播放时的RenderSort
        int tempSortOrderForAttachEffect = 500;
        // Sort order defaults to 500, AtTop gives 550 and AtBottom gives 0. CoverOwner adds one
        // unit of layers to the body sprite, so a body at 1200 with 10 layers per unit yields
        // 1210.
        switch (effectSortType)
        {
            case TypeOfEffectRenderSort.AtTop:
                //比背景高50
                tempSortOrderForAttachEffect = 550;
                break;
            case TypeOfEffectRenderSort.AtBottom:
                //为0
                tempSortOrderForAttachEffect = 0;
                break;
            case TypeOfEffectRenderSort.CoverOwner:
                //比Owner对象高就可以，不需要其它参数
                tempSortOrderForAttachEffect = targetAva.BaseSprite.sortingOrder + MetalMindGameManager.GMInstance.LayersNumPerUnit;//比身体的高1个层级
                break;
        }


        // The prefab must carry an EffectAnimObj; the same order is applied to both its sprites
        // and its particles.
        m_SpawnedEffectObj = tempPosForEffectGo.gameObject;
        m_SpawnedEffectAnim = tempPosForEffectGo.GetComponent<EffectAnimObj>();
        m_SpawnedEffectAnim.AssignSpriteRenderSort(tempSortOrderForAttachEffect);
        m_SpawnedEffectAnim.AssignParticleRenderSort(tempSortOrderForAttachEffect);//为特效内置的Particle及Sprite 分别赋值渲染层级

        return m_SpawnedEffectAnim;
    }


    //动效生成 在角色脚下生成
    protected virtual EffectAnimObj SpawnEffectAtSpecPos(GameObject effectPre, Transform pos, TypeOfEffectRenderSort effectSortType)
    {
        //生成effectPre，并赋值给m_EffectGo
        Transform tempObj = EffectPool.Spawn(effectPre);

        //设置生成的effect的位置
        tempObj.position = pos.position;

        //设置特效播放时的RenderSort
        int tempSortOrderForAttachEffect = 500;
        // Same sort rules as above, but CoverOwner uses this action's owner and falls back to 500
        // when there is none.
        switch (effectSortType)
        {
            case TypeOfEffectRenderSort.AtTop:
                //比背景高50
                tempSortOrderForAttachEffect = 550;
                break;
            case TypeOfEffectRenderSort.AtBottom:
                //为0
                tempSortOrderForAttachEffect = 0;
                break;
            case TypeOfEffectRenderSort.CoverOwner:
                //比Owner对象高就可以，不需要其它参数

                if(MyAvaOwner)
                    tempSortOrderForAttachEffect = MyAvaOwner.BaseSprite.sortingOrder + MetalMindGameManager.GMInstance.LayersNumPerUnit;//比身体的高1个层级
                else
                    tempSortOrderForAttachEffect = 500;

                break;
        }

        // The spawned object and its EffectAnimObj replace any earlier spawn held in these fields.
        m_SpawnedEffectObj = tempObj.gameObject;
        m_SpawnedEffectAnim = tempObj.GetComponent<EffectAnimObj>();
        m_SpawnedEffectAnim.AssignSpriteRenderSort(tempSortOrderForAttachEffect);
        m_SpawnedEffectAnim.AssignParticleRenderSort(tempSortOrderForAttachEffect);//为特效内置的Particle及Sprite 分别赋值渲染层级

        return m_SpawnedEffectAnim;
    }


    //每次随机-获取一个位于目标点周围，半径为R的位置，且确保：不被任何障碍阻挡（碰撞体、Agent）
    public virtual Vector3 RandomAPosArroundTargetPos(Vector3 targetPos, float radius, bool ifNeedNoObs, bool ifNeedNavPath)
    {
        //重置次数循环
        m_DetectCount = 0;
        //重置最后检测结果
        IfPassedFinalGetPointDetect = false;


        //时间限制
        m_IfOutTimeLimit = false;


        // Loops until a sample passes or the attempt limit is reached; the limit flag is set on
        // the 50th attempt, and that attempt is still evaluated.
        while (!m_IfOutTimeLimit && !IfPassedFinalGetPointDetect)
        {
            //增加尝试次数
            m_DetectCount++;

            //检测是否超出时间限制
            m_IfOutTimeLimit = m_DetectCount < MaxSearchTimes ? false : true;


            // Samples an offset within the radius on the XY plane around targetPos, keeping
            // targetPos's z.
            DecidedPosThisTime = targetPos + new Vector3(UnityEngine.Random.insideUnitCircle.x * radius, UnityEngine.Random.insideUnitCircle.y * radius, 0);


            //射线向下找某个层的碰撞体，找面积为R的圆中某个随机的坐标
            RayStartPos = DecidedPosThisTime + new Vector3(0, 0, -HeightOfRayDetect);   //从下往上检测碰撞点
            // Casts along +z through the sample point and collects every hit on the ray mask.
            RaycastHit[] tempAllHitInfoArr = Physics.RaycastAll(RayStartPos, Vector3.forward, HeightOfRayDetect * 1.1f, RayDetectLM.value);//检测所有Ground碰撞体

            //清空记录数组
            RayHitGoList.Clear();
            for (int i = 0; i < tempAllHitInfoArr.Length; i++)//将这段时间碰撞的坐标填到list中
            {
                RayHitGoList.Add(tempAllHitInfoArr[i].transform.gameObject);
            }

            // A point with no hits at all fails.
            if (RayHitGoList.Count > 0)//初步确认射线打到了某些碰撞体
            {
                int tempStandBasicVolumeNum = 0;
                //检测击中的所有碰撞体是否，是不是布置好的2DBaseVolume
                for (int i = 0; i < RayHitGoList.Count; i++)  //循环检测
                {
                    // Every hit must be on layer 18. With three hits all on that layer the point
                    // passes; with two of three it fails.
                    if (RayHitGoList[i].layer != 18)//如果不是2DBaseVolume层,说明该随机点不能作为传送门生成点
                    {
                        IfPassedFinalGetPointDetect = false;
                        break;   //跳出循环
                    }
                    else  //如果是2DBaseVolume
                    {
                        tempStandBasicVolumeNum++;
                    }
                }
                //检测通过条件
                IfPassedFinalGetPointDetect = tempStandBasicVolumeNum == tempAllHitInfoArr.Length ? true : false;
            }
            else
            {
                //最后确认是否通过，如果已经通过，没检测到碰撞体，则不通过
                IfPassedFinalGetPointDetect = false;
            }






            //--------------------------只有确认通过“射线碰撞检测”才可以再进行球形范围检测---------------------
            if (IfPassedFinalGetPointDetect)
            {
                // An enemy owner supplies its agent; otherwise the agent stored from an earlier
                // call is used.
                if (MyEnemy)
                {
                    myOwnerAvaAgent = MyEnemy.MyAgent;
                }
                // An inactive or disabled agent fails the point.
                if (!myOwnerAvaAgent.isActiveAndEnabled)
                {
                    IfPassedFinalGetPointDetect = false;
                }

                //检测周围的碰撞体（是否被阻挡）
                if (ifNeedNoObs)
                {
                    //是球形范围
                    if (IfPassedFinalGetPointDetect && Physics.CheckSphere(DecidedPosThisTime, myOwnerAvaAgent.radius, VolumeDetectLM.value))
                    {
                        IfPassedFinalGetPointDetect = false;
                    }
                }


                //检测可能的NavPath
                if (ifNeedNavPath)
                {
                    //确保移动角色在该位置可以获得一个NavPath
                    NavMeshPath tempPathGet = new NavMeshPath();
                    // With ifNeedNavPath, the agent must be able to calculate a path to the point.
                    bool tempIfGetPath = myOwnerAvaAgent.CalculatePath(DecidedPosThisTime, tempPathGet);
                    if (!tempIfGetPath)
                    {
                        IfPassedFinalGetPointDetect = false;
                    }

                }

            }



        }
 
        // On success z is flattened to 0; on failure the method returns Vector3.zero.
        if(IfPassedFinalGetPointDetect)
            DecidedPosThisTime = new Vector3(DecidedPosThisTime.x, DecidedPosThisTime.y, 0);
        else
            DecidedPosThisTime = Vector3.zero;

        return DecidedPosThisTime;
    }
}
