/*
 * Base behaviour for world objects that are either placed in the scene or taken from a pool, plus
 * a breakable subclass that takes damage and tears itself down. BasicGizmos sets up its animator
 * and its pool references in both Start and OnSpawned. It also records an owner, whose prefab
 * passives and actions it initialises, and keeps a running outside force that can be removed on a
 * timer. EndLife hands spawned instances back to GizmosPool. BreakAbleGizmos resets health on
 * setup and turns each hit into a health ratio that drives animator stages. Every break goes
 * through ActuBrokenOnce, which a flag limits to once per spawn. OnBreakDown then hides and
 * offsets the object and calls EndLife 0.1 seconds later. OnDespawned clears references, the flag
 * and the position so the instance can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using Pixeye.Unity;
using UnityEngine.SceneManagement;
#pragma warning disable 0108


public class BasicGizmos : BasicObj
{
    [Header("Giz基础设置")]

    [Tooltip("是否是生成出来的")] public bool IfFromSpawn = false;

    [Tooltip("是否有动画")] public bool IfHasAnim = false;

    [Tooltip("是否默认开启Animator")] public bool IfDefaultOpenAnim = false;

    public Animator GizAnimator;
    protected AnimatorStateInfo GizAnimInfo;

    protected SpawnPool GizmosPool; //事先准备好的一批Gizmos实物
    protected SpawnPool EffectPool; //事先准备好的一批Effect实物(Gizmos的消灭效果之类的)

    [HideInInspector]public SpriteRenderer DefaultSprite;  //如果生成时存在默认的较小的Sprite,就在生成完成后把Sprite拿过来备用

    public enum TotalTypeOfGiz                          //Gizmos的总分类
    {
        UnbreakableVirtual,                             //不可摧毁的虚拟物体  eg:摄像机触发器；激光发生器 等等,例如文档里的ZoneTrigger
        BreakableVirtual,                               //可摧毁的虚拟物体  eg:默示箭等子弹
        BreakableObstacle,                              //可摧毁的实体物体  eg:窗户;陶罐;箱子 等等,例如文档里的InteractiveGizmos
        UnbreakableObstacle,                            //不可摧毁的实体物体 eg:墙体;栅栏;电信号系统等等,例如文档里的RayTileBlocker
    }
    [Tooltip("Gizmos的总分类")]
    public TotalTypeOfGiz GizmosTotalType;

    [Tooltip("存在类型")]
    public TypeOfExist ExistType = TypeOfExist.Mechanical;

    public enum TypeOfExist                 //存在类型
    {
        Mechanical,                         //一直存在 直到爆炸或者捡起来或者被销毁
        Duration,                           //在一定时间(非fixedupdate的普通时间)内会消失
    }

    [Tooltip("存在时间")]
    public float LifeTime;

    protected float m_CurLifeTime;
    protected GizmosAnimEvent MyAnimEvent;

    [HideInInspector]public BasicAvatar MyOwner;                        //拥有者(因为是生成的物体,所以在生成的时候没办法指定）(这一条属性在新的方案中已经逐渐被弃用了)
    [HideInInspector]public Player MyPlayer;                            //(这一条属性在新的方案中已经逐渐被弃用了)
    [HideInInspector]public Enemy MyEnemy;                              //(这一条属性在新的方案中已经逐渐被弃用了)
    [HideInInspector]public Automata MyAutomata;                        //(这一条属性在新的方案中已经逐渐被弃用了)

    [HideInInspector]public BasicAvatar AttachedAva;                    //绑定在Player身上的话会有这一条属性
    [Tooltip("是否可受外部力影响")]public bool CanMoveByOutside = false;   //能否吃到外力影响 比如冲击力

    /// <summary>
    /// Sum of the forces added by AddOutsideForce, less those removed; each removal subtracts the
    /// same vector that was added.
    /// </summary>
    [HideInInspector] public Vector3 OutsideForce = Vector3.zero;

//--------------------------------------------------------本地绑定的被动或action
    [Foldout("本地绑定的被动相关", true)]
    [Tooltip("预制体上绑定的被动")]public List<BasicPassiveAbility> LocPrePAbList = new List<BasicPassiveAbility>();

    [Tooltip("预制体上绑的action")]public List<BasicAbAction> GeneralActionList = new List<BasicAbAction>();

    [Foldout("执行的action相关", false)]
    [HideInInspector]public int TestInt;                //测试用的，删除也没有关系

//--------------------------------------------------------本地绑定的被动或action
    protected override void OnSpawned()
    {
        base.OnSpawned();
        InitialGizOnSpawned();
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        // The check skips instances that never ran InitialGizOnSpawned and so have no pool;
        // despawned ones go back under the pool's transform.
        if(GizmosPool)
        {
            transform.parent = GizmosPool.transform;
        }
        // Owner links are cleared so a reused instance can't point at its previous owner;
        // InitGizOnGetRelatedObj fills them again.
        MyOwner = null;
        MyPlayer = null;
        MyEnemy = null;
        MyAutomata = null;
        AttachedAva = null;
    }

    /// <summary>
    /// Runs from both Start and OnSpawned, so it must be safe to repeat. It copies BaseSprite into
    /// DefaultSprite, fetches both pools from the game manager, links the animation event component
    /// back to this gizmo, then sets the animator state.
    /// </summary>
    protected virtual void InitialGizOnSpawned()        //把绑定的项目独独拿出来便于按需求复写
    {
        if(BaseSprite)
        {
            DefaultSprite = BaseSprite;
            BaseSprite.gameObject.SetActive(true);
        }

        GizmosPool = MetalMindGameManager.GMInstance.GizmosPool;
        EffectPool = MetalMindGameManager.GMInstance.EffectPool;

        if(IfHasAnim)
        {
            // Looked up on BaseSprite's object, so BaseSprite must exist whenever IfHasAnim is
            // set.
            MyAnimEvent = BaseSprite.GetComponent<GizmosAnimEvent>();
            if(MyAnimEvent)
            {
                MyAnimEvent.MyGizmos = this;

            }

        }
        
        // Read together with the next check: a placed gizmo that is not default-open gets its
        // animator disabled, a default-open one gets it enabled whether spawned or not, and a
        // spawned one that is not default-open is left as it was.
        if(!IfFromSpawn && !IfDefaultOpenAnim)     //不是即时生成的话,游戏一开始就把动画给禁用了,通常用于虚拟物体,如探测器发出的射线之类的
        {
            ToggleMyAnimator(IfDefaultOpenAnim);
        }

        if(IfDefaultOpenAnim)
        {
            ToggleMyAnimator(IfDefaultOpenAnim);
        }

    }

    /// <summary>
    /// Call after spawning. The switch fills at most one of MyPlayer, MyEnemy or MyAutomata from
    /// the owner's ClassType. Then each prefab passive is initialised with the owner, and each
    /// action with this gizmo.
    /// </summary>
    public virtual void InitGizOnGetRelatedObj(BasicAvatar owner)        //记下来Gizmos的主人(然后执行一些主人发出来的特效等)
    {
        MyOwner = owner;

        switch(MyOwner.ClassType)
        {
            case BasicAvatar.TypeOfClass.Player:
            {
                MyPlayer = MyOwner.GetComponent<Player>();
            }
            break;

            case BasicAvatar.TypeOfClass.Enemy:
            {
                MyEnemy = MyOwner.GetComponent<Enemy>();
            }
            break;

            case BasicAvatar.TypeOfClass.Automata:
            {
                MyAutomata = MyOwner.GetComponent<Automata>();
            }
            break;
        }

        for (int i = 0; i < LocPrePAbList.Count; i++)
        {
            LocPrePAbList[i].InitByLocPrefab(MyOwner);
        }

        for (int i = 0; i < GeneralActionList.Count; i++)
        {
            GeneralActionList[i].TotalInitForGizmos(this);
        }
    }

    public virtual void FirstFuncAfterSpawned()                 //在生成以后的优先执行的一些函数
    {
        // None By Default
    }

    public virtual void ToggleMyAnimator(bool toggle)
    {
        // Without an assigned Animator this does nothing, so setup code can call it on any gizmo.
        if(GizAnimator)
        {
            GizAnimator.enabled = toggle;
        }
    }

    protected override void Start()
    {
        base.Start();

        InitialGizOnSpawned();
    }

    protected virtual void FixedUpdate()
    {

    }

    protected virtual void Update()
    {
        
    }

    public virtual void QuitRoomRenderSort()
    {
        // Leaves the room's render-sort list first, then applies a fixed sort value through
        // UpdateSpriteRenderSort.
        if(RelativeDungRoom)
        {
            RelativeDungRoom.UpdateNeedRenderSortObjList(this, false);
        }
        UpdateSpriteRenderSort(-11); 
    }

    public virtual void ChangeSortOrder(int index)
    {
        BaseSprite.sortingOrder = index;
    }

    public void AssignTowardVec(Vector3 towardVec)   //有些Gizmos是需要指定飞行位置的，尤其是生成出来的,把Gizmos转向对应的方向
    {
        // Vector3.Angle has no sign (0 to 180), so the sign of the cross product's z picks the
        // turn direction. Example: right (1,0,0) and target (0,-1,0) give 90 degrees and z = -1,
        // so the z rotation drops by 90 and right ends up pointing down.
        float angle = Vector3.Angle(transform.right, towardVec);
        if (Vector3.Cross(transform.right, towardVec).z < 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.z - angle));
        } 
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.z + angle));
        }
    }

    //------------------------------------------一些Gizmos对玩家的绑定相关函数
    public virtual void AttachToAvatar(BasicAvatar targetAva)       //允许玩家触发摧毁类物体或是把自己绑定到玩家身上(前提是此类型Instance是从对象池拿出来的) 对应2.0模式下的"If Bind To Player"属性
    {
        // The avatar is told first, then the back link is kept so EndLife can remove this gizmo
        // from it.
        targetAva.GetGizmosAttachToSelf(this);
        AttachedAva = targetAva;
    }

    public virtual void DetachFromTargetAva()
    {
        // Only spawned instances return to the pool, where they are left at zero local position
        // under the pool; placed ones stay where they are.
        if(IfFromSpawn && GizmosPool != null)
        {
            if(GizmosPool.IsSpawned(transform))
            {
                GizmosPool.Despawn(transform);
                transform.parent = GizmosPool.transform;
                transform.localPosition = Vector3.zero;
            }
        }
    }
    //--------------------------------玩家绑定以及脱离部分End-------------------------------------

    public void AddOutsideForce(Vector3 outForce, float removeAtTime)
    {
        // Forces stack. A non-zero removeAtTime starts a coroutine that subtracts the same vector
        // after that many seconds; zero keeps the force until RemoveOutsideForce is called with
        // it.
        OutsideForce += outForce;
        if(removeAtTime != 0)
        {
            StartCoroutine(AutoRemoveOutsideForce(removeAtTime, outForce));
        }
    }

    public void AddOutsideForce(Vector3 outForce)
    {
        AddOutsideForce(outForce, 0);
    }

    public void RemoveOutsideForce(Vector3 outForce)
    {
        OutsideForce -= outForce;
        // 创立误差阈值
        if (OutsideForce.magnitude <= 0.01f)
        {
            OutsideForce = Vector3.zero;
        }
    }

    protected IEnumerator AutoRemoveOutsideForce(float waitTime, Vector3 force)
    {
        // WaitForSeconds follows Time.timeScale, and if the object is deactivated first, the
        // coroutine stops and the force stays in OutsideForce.
        WaitForSeconds waitSec = new WaitForSeconds(waitTime);
        yield return waitSec;
        RemoveOutsideForce(force);
    }

    public void DelyRemoveForce(float delyTime, Vector3 force)                      // 专为Skill_08_ChargeLink做得一套销毁外力函数
    {
        StartCoroutine(AutoRemoveOutsideForce(delyTime, force));
    }

    public virtual void EndLife()                                           //将此Gizmos删除
    {
        // Unlinks from the avatar it was attached to; AttachedAva itself is cleared in
        // OnDespawned.
        if(AttachedAva)
        {
            AttachedAva.RemoveAttachedGiz(this);
        }

        // Placed gizmos are never despawned here, and IsSpawned keeps an instance from being
        // despawned twice.
        if(IfFromSpawn && GizmosPool.IsSpawned(transform))
        {
            GizmosPool.Despawn(transform);
        }
    }

    public virtual void SpecialAnimAction()                 //需要的一些特殊动画效果中会执行的一些特殊动作
    {
        // None By Default
    }
}


/// <summary>
/// Adds health, break stages and destruction effects. Other code damages it through the
/// IBreakableObj members, which forward to the protected virtual Actu* methods that subclasses
/// override.
/// </summary>
public class BreakAbleGizmos : BasicGizmos,IBreakableObj
{
    [Header("毁坏相关参数")]

    [Tooltip("允许造成损坏的伤害来源")]public TypeOfDmgSourceLim DmgSourceLim = TypeOfDmgSourceLim.Unlim;
    public TypeOfDmgSourceLim CurDmgSourceLim {get{return DmgSourceLim;}}
    public TotalTypeOfGiz CurGizmosTotalType {get{return GizmosTotalType;}}

    [Tooltip("承受伤害的方式")]public TypeOfDamageTaking DamageTakingType;

    [Tooltip("是否有损坏过程")]public bool IfHasBrokenProgress = false;
    /// <summary>
    /// Highest break stage reached so far (0 to 3); ActuBreakActionByDmg ignores stages at or below
    /// it, and setup resets it to 0.
    /// </summary>
    protected int CurBrokenProgIndex = 0;
    protected int BrokenProgressLimIndex = 3;
    /// <summary>
    /// Animator bool parameter names; GizAnimator's controller needs these parameters for the
    /// stages to show.
    /// </summary>
    protected string BreakProg01BoolName = "Progress01";
    protected string BreakProg02BoolName = "Progress02";
    protected string BreakDownBoolName = "BreakDown";
    protected string DestroyBoolName = "Destroyed";

    public StateOfBreak BreakState = StateOfBreak.Intact;

    [Tooltip("最大生命值")]public int MaxHP;
    [HideInInspector]public int CurHP;
    [Tooltip("最大承受次数")]public int MaxTakeTimes;
    [HideInInspector]public int CurTakeTimes;
    public float curHPRate = 1f;

    [Foldout("摧毁时效果相关", true)]
    [Tooltip("摧毁时是否有额外特效")]public bool IfHasEffectWhenDes = false;
    [Tooltip("摧毁时的特效Prefab")]public GameObject EffectPreWhenDes;
    [Tooltip("摧毁特效生成位置（如果需要额外指定")]public Transform EffectPos;

    [Tooltip("摧毁时是否有碎片弹出")]public bool IfHasPiecesWhenDes = false;
    [Tooltip("飞散残片")]public List<GameObject> PiecesList;

    [Tooltip("摧毁时是否生成可交互物体")]public bool IfHasInteractObjWhenDes = false;
    [Tooltip("可交互物体链表")]public List<GameObject> InteractObjList;
    [Foldout("摧毁时效果相关", false)]
    [Tooltip("可交互物体生成位置")]public Transform InteractObjPos;
    
    [Tooltip("当前使用的碰撞器")]public Collider CurrentCollider;
    /// <summary>
    /// Local position that OnDespawned restores and that OnBreakDown offsets from; it is taken in
    /// Start and again on each spawn of a spawned instance.
    /// </summary>
    protected Vector3 m_oriLocPos;

    [Tooltip("Close shadow when destroy")]public bool CloseShadowWhenDes;
    [Tooltip("光效列表")]public List<GameObject> LightEffectList = new List<GameObject>();

    [Tooltip("")]public UnityEngine.AI.NavMeshObstacle NavObs;
    protected Coroutine m_Cleaner;

    /// <summary>
    /// Set by the first ActuBrokenOnce and cleared in OnDespawned, so each spawn breaks at most
    /// once.
    /// </summary>
    protected bool m_ExcuteFlag = false;

    public Dictionary<Projectile.BasicProjectile, float> HittedProDic = new Dictionary<Projectile.BasicProjectile, float>();   //存储子弹和射入时间的一个字典,在摧毁时统一将滞留在物件内部的子弹清除

    protected SpriteCustomRender SpriteCR;

    /// <summary>
    /// Tag recorded in Awake; Start puts it back if it changed in between.
    /// </summary>
    protected string OriginGoTagOnAwake;

    private Vector3 m_desEffectPos;
    private EffectAnimObj m_EffectOnDes;

    private void Awake()
    {
        OriginGoTagOnAwake = gameObject.tag;
    }
    protected override void Start()
    {
        base.Start();

        if(gameObject.tag != OriginGoTagOnAwake)
        {
            gameObject.tag = OriginGoTagOnAwake;  
        }

        m_oriLocPos = transform.localPosition;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Resets health, hit count, ratio and stage so a reused instance starts intact; BaseSprite is
    /// read here without a check, so it must be assigned.
    /// </summary>
    protected override void InitialGizOnSpawned()
    {
        // 初始化
        base.InitialGizOnSpawned();

        // 绑定动画事件类記下真正的游戏物体
        if(MyAnimEvent)
        {
            MyAnimEvent.MyBreakableGiz = this;
        }

        SpriteCR = BaseSprite.GetComponent<SpriteCustomRender>();
        BaseSprite.gameObject.SetActive(true);

        CurHP = MaxHP;
        CurTakeTimes = MaxTakeTimes;
        curHPRate = 1f;

        CurBrokenProgIndex = 0;
        BreakState = StateOfBreak.Intact;

        if(IfFromSpawn)
        {
            m_oriLocPos = transform.localPosition;
        }
    }

    /// <summary>
    /// Turns a hit into a health ratio, then maps the ratio to a break stage. Example with
    /// ActualValue and MaxHP 30, taking 12 damage per hit: 18 left (0.6, stage 1), then 6 (0.2,
    /// stage 2), then 0 (stage 3, destroyed).
    /// </summary>
    protected virtual void ActuTakeDamage(int actualDmg)
    {
        switch (DamageTakingType)
        {
            case TypeOfDamageTaking.ActualValue:
            {

                // Clamps at zero rather than going negative, so curHPRate stays between 0 and 1.
                if(CurHP - actualDmg > 0)
                {
                    CurHP -= actualDmg;
                }
                else
                {
                    CurHP = 0;
                }
                curHPRate = (float)CurHP / MaxHP;

            }

            break;

            case TypeOfDamageTaking.FixedTimes:
            {
                // 打击一次算一次，不管造成的实际伤害是多少
                if(CurTakeTimes - 1 > 0)
                {
                    CurTakeTimes--;
                }
                else
                {
                    CurTakeTimes = 0;
                }
                curHPRate = (float)CurTakeTimes / MaxTakeTimes;
            }

            break;

            case TypeOfDamageTaking.DestroyOnceTrigger:
            {
                // Breaks at once and leaves curHPRate as it is.
                ActuBrokenOnce();
            }

            break;
        }

        if(SpriteCR)
        {
            SpriteCR.Z_StartFlashColorByHitted();
        }


        // 不管选的哪种被打击方式,(因为是Breakable所以)都需要把当前的生命百分比来和设置好的几个
        // 阈值比较，以此实现播放不同的受攻击动画。
        if(IfHasBrokenProgress)
        {
            // Ratio bands: above 0.6666 nothing happens, down to 0.3333 is stage 1, above 0 is
            // stage 2, and 0 is stage 3.
            if(curHPRate > 0.3333f && curHPRate <= 0.6666f)
            {
                ActuBreakActionByDmg(1);
            } 
            else if(curHPRate > 0 && curHPRate <= 0.3333f)
            {
                ActuBreakActionByDmg(2);
            }
            else if(curHPRate <= 0)
            {
                ActuBreakActionByDmg(3);
            }
        }
        else
        {
            // Without break stages, only reaching zero matters.
            if(curHPRate <= 0)
            {
                ActuBrokenOnce();
            }
        }
    }

    protected virtual void ActuBreakActionByDmg(int breakProgIndex)
    {
        if(breakProgIndex <= CurBrokenProgIndex)        //代表是同类型破坏动作不用触发多次动画
        {
            return;
        }
        CurBrokenProgIndex = breakProgIndex;
        // Stage 2 clears the stage 1 bool so only one damage pose is on. Stage 3 marks the object
        // Destroyed and calls ActuBrokenOnce without setting a stage bool.
        switch (breakProgIndex)
        {
            case 1:
            {
                GizAnimator.SetBool(BreakProg01BoolName, true);
                BreakState = StateOfBreak.Broken;
            }
            break;

            case 2:
            {
                GizAnimator.SetBool(BreakProg02BoolName, true);
                GizAnimator.SetBool(BreakProg01BoolName, false);
                BreakState = StateOfBreak.Broken;
            }
            break;

            case 3:
            {
                BreakState = StateOfBreak.Destroyed;
                ActuBrokenOnce();
            }
            break;
        }
    }
    protected virtual void SpawnPiecesWhenDes()
    {
        // 需要一些残块崩飞
        for (int i = 0; i < PiecesList.Count; i++)
        {
            // Each piece is spawned from GizmosPool by prefab and placed at this object's x and y,
            // with z forced to 0.
            Transform tempTf = GizmosPool.Spawn(PiecesList[i].transform);

            Vector3 spawnturbPos = new Vector3(transform.position.x, transform.position.y, 0);

            tempTf.transform.position = spawnturbPos;

            PiecesGizmos tempPG = tempTf.GetComponent<PiecesGizmos>();

            if(tempPG)
            {
                tempPG.InitPieceByGizmos(spawnturbPos, Vector3.zero);
            }
        }
    }
    protected virtual void SpawnInteractObj()
    {
        // 在一定条件下生成可交互的物体
        for (int i = 0; i < InteractObjList.Count; i++)
        {
            // Interact objects come from the manager's InteractObjPool and are placed at
            // InteractObjPos, which must be assigned when this option is on.
            Transform tempTf = MetalMindGameManager.GMInstance.InteractObjPool.Spawn(InteractObjList[i].transform);

            Vector3 spawnturbPos = new Vector3(InteractObjPos.position.x, InteractObjPos.position.y, 0);

            tempTf.transform.position = spawnturbPos;
        }
    }
    protected virtual void SpawnEffectWhenDes()
    {
        if(EffectPreWhenDes == null)
        {
            return;
        }
        // EffectPos is optional; without it the effect appears at this object's own position.
        m_desEffectPos = EffectPos? EffectPos.position : transform.position;
        m_EffectOnDes = EffectPool.Spawn(EffectPreWhenDes).GetComponent<EffectAnimObj>();
        m_EffectOnDes.transform.position = m_desEffectPos;

        // One sort step above the gizmo's sprite, so the effect draws over it.
        m_EffectOnDes.AssignSpriteRenderSort(BaseSprite.sortingOrder + 1);
    }
    

    protected virtual void ActuBrokenOnce()
    {
        if(m_ExcuteFlag)//防止被调用多次，会出现超级裂开的bug所以加了这个flag
        {
            return;
        }
        m_ExcuteFlag = true;

        if(SpriteCR)
        {
            SpriteCR.Z_StopFlashHittedColor();
        }

        if(IfHasPiecesWhenDes)
        {
            SpawnPiecesWhenDes();
        }
        
        if(IfHasInteractObjWhenDes)
        {
            SpawnInteractObj();
        }

        if(IfHasEffectWhenDes)
        {
            SpawnEffectWhenDes();
        }

        if(IfHasShadow && CloseShadowWhenDes)
        {
            ShadowSprite.enabled = false;
        }

        // 如果有在展示的光效那就禁用掉
        for (int i = 0; i < LightEffectList.Count; i++)
        {
            LightEffectList[i].SetActive(false);
        }

        // With break stages, OnBreakDown is not called here; the animator's BreakDown bool takes
        // over, and EnterDestroyedState is the shown method that finishes the teardown. Without
        // stages the teardown runs now.
        if(IfHasBrokenProgress)
        {
            GizAnimator.SetBool(BreakDownBoolName, true);
            GizAnimator.SetBool(BreakProg01BoolName, false);
            GizAnimator.SetBool(BreakProg02BoolName, false);
        }
        else
        {
            OnBreakDown();
        }
    }
    /// <summary>
    /// Hides the shadow, and the sprite too when there is no animation. It then leaves room render
    /// sorting, moves 20 units along local z from the original position, and ends its life 0.1
    /// seconds later.
    /// </summary>
    protected virtual void OnBreakDown()
    {
        #region  隔断新版本开始处理代码

            if(IfHasShadow)     // 也需要即时的关闭掉阴影
            {
                ShadowSprite.gameObject.SetActive(false);
            }

            if(!IfHasAnim)
            {
                BaseSprite.gameObject.SetActive(false);
            }
            
            QuitRoomRenderSort();

            // The offset is taken from m_oriLocPos, not the current position, so repeated calls
            // don't push further; OnDespawned restores m_oriLocPos.
            transform.localPosition = m_oriLocPos + new Vector3(0,0,20);

            StartCoroutine(DelayEndLife());

        #endregion
    }

    protected virtual IEnumerator DelayEndLife()
    {
        yield return new WaitForSeconds(0.1f);
        // Despawns spawned instances; placed ones stay hidden and offset.
        EndLife();
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 10 || other.gameObject.layer == 12)   // 10 表示 EnemyBullet  12表示 PlayerBullet
        {
            // With OnlyPlayer, hits on layer 12 return early; with OnlyEnemy, hits on layer 10 do;
            // Unlim lets both through.
            if((DmgSourceLim == TypeOfDmgSourceLim.OnlyPlayer && other.gameObject.layer == 12) || (DmgSourceLim == TypeOfDmgSourceLim.OnlyEnemy && other.gameObject.layer == 10))
            {
                return;
            }
            // Only DestroyOnceTrigger reacts to contact; the counted damage types lose health only
            // through TakeDamage.
            if(DamageTakingType == TypeOfDamageTaking.DestroyOnceTrigger)
            {

                ActuBrokenOnce();
            }
        }
    }

    protected override void OnSpawned()
    {
        // Activated before the base setup runs, so InitialGizOnSpawned works on an active object.
        gameObject.SetActive(true);
        base.OnSpawned();

    }
    protected override void OnDespawned()
    {
        gameObject.SetActive(false);
        // Resetting the flag lets a reused instance break again; the position then goes back to
        // the recorded original.
        m_ExcuteFlag = false;
        base.OnDespawned();

        transform.localPosition = m_oriLocPos;
    }
    public override void EndLife()
    {
        base.EndLife();
    }

    // 直接进入摧毁阶段的话是需要我们直接处理一些东西的
    public virtual void EnterDestroyedState()
    {
        // Jumps straight to the destroyed look: it clears BreakDown, disables the animator so it
        // stops updating, and runs the teardown. It does not set the once-only flag.
        if(IfHasBrokenProgress)
        {
            GizAnimator.SetBool(BreakDownBoolName, false);
        }
        
        ToggleMyAnimator(false);
        OnBreakDown();
    }

    /// <summary>
    /// These explicit interface members only forward, so overrides belong on the Actu* methods.
    /// </summary>
    void IBreakableObj.BreakActionByDmg(int breakProgIndex)
    {
        ActuBreakActionByDmg(breakProgIndex);
    }

    void IBreakableObj.TakeDamage(int actualDmg)
    {
        ActuTakeDamage(actualDmg);
    }

    void IBreakableObj.BrokenOnce()
    {
        ActuBrokenOnce();
    }

    public enum StateOfBreak                 //是否是用与摧毁相关的
    {
        Intact,                              //完整状态
        Broken,                              //破碎状态
        Destroyed,                           //摧毁状态
    }
    public enum TypeOfDamageTaking           //承受伤害类型
    {
        FixedTimes,                         //只计算伤害次数,达到次数就会碎裂
        ActualValue,                        //真实计算伤害值，值会从最大值继续往下减,减完了就会碎裂
        DestroyOnceTrigger,                 //摧毁类型2.0替换:根本不考虑受伤量什么的,一下直接就碎掉了
    }

    public enum TypeOfDmgSourceLim         //摧毁来源限制类型,2.0模式中一旦不限制,玩家射子弹也会摧毁敌人射出来的子弹
    {
        Unlim,                              //不限制,都行
        OnlyPlayer,                         //只限玩家主角
        OnlyEnemy,                          //只限敌人
    }
}
