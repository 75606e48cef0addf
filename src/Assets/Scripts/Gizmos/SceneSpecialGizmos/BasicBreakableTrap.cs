/*
 * Breakable trap or prop that takes damage through IBreakableObj and goes from intact, through
 * optional break stages, to destroyed. AssignRelativeRoom resets HP, hit count, stage and the
 * run-once flag so a pooled object can break again. ActuTakeDamage lowers HP or the hit count and
 * turns the remaining fraction into a stage. At zero it calls ActuBrokenOnce, which may wait for a
 * delay or for DelyAnimEnd before ActuBrokenOnceFunc spawns pieces, objects and effects. With
 * break stages, EnterDestroyedState has to be called afterwards. Otherwise OnBreakDown runs at
 * once: it hides the visuals, leaves render sorting and despawns after 0.1 s.
 */
using static BreakAbleGizmos;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 可破坏的陷阱 / 摆件类
/// </summary>
public class BasicBreakableTrap : BasicTrap, IBreakableObj
{
    [Tooltip("摧毁时是否需要关闭阴影")]
    public bool CloseShadowWhenDes;

    public TypeOfDmgSourceLim CurDmgSourceLim
    {
        get { return DmgSourceLim; }
    }
    [Header("毁坏相关参数")]
    [Tooltip("允许造成损坏的伤害来源")]
    public TypeOfDmgSourceLim DmgSourceLim;


    [Header("破坏参数")]
    [Tooltip("是否是生成出来的")]
    public bool IfFromSpawn;

    [Tooltip("Gizmos的总分类")]
    public BasicGizmos.TotalTypeOfGiz GizmosTotalType;
    public BasicGizmos.TotalTypeOfGiz CurGizmosTotalType
    {
        get { return GizmosTotalType; }
    }

    [Tooltip("是否有动画")]
    public bool IfHasAnim;

    [Tooltip("最大生命值")]
    public int MaxHP;
    protected int CurHP;

    [Tooltip("最大承受次数")]
    public int MaxTakeTimes;
    protected int CurTakeTimes;

    [Tooltip("承受伤害的方式")]
    public TypeOfDamageTaking DamageTakingType;

    [Tooltip("是否有损坏过程")]
    public bool IfHasBrokenProgress;
    /// <summary>
    /// Highest stage reached, from 0 to 3, and ActuBreakActionByDmg only ever raises it.
    /// </summary>
    protected int CurBrokenProgIndex;

    [Tooltip("损坏状态")]
    public StateOfBreak BreakState;

    /// <summary>
    /// OnBreakDown puts the object back at this local position, pushed 20 units along z.
    /// </summary>
    protected Vector3 m_oriLocPos;

    /// <summary>
    /// 摧毁流程仅允许执行一次，避免由多个相同的碰撞触发多次
    /// </summary>
    protected bool m_ExcuteFlag;

    [Header("摧毁效果相关")]
    [Tooltip("摧毁时是否有碎片弹出")]
    public bool IfHasPiecesWhenDes;
    [Tooltip("飞散残片")]
    public List<GameObject> PiecesList;

    [Tooltip("摧毁时是否生成可交互物体")]
    public bool IfHasInteractObjWhenDes;
    [Tooltip("可交互物体链表")]
    public List<GameObject> InteractObjList;
    [Tooltip("可交互物体生成位置")]
    public Transform InteractObjPos;

    [Tooltip("摧毁时是否有额外特效")]
    public bool IfHasEffectWhenDes;
    [Tooltip("摧毁时的特效Prefab")]
    public GameObject EffectPreWhenDes;         //摧毁时额外有的特效
    [Tooltip("摧毁特效生成位置（如果需要额外指定")]
    public Transform EffectPos;
    protected Vector3 m_desEffectPos;
    protected EffectAnimObj m_EffectOnDes;

    [Tooltip("摧毁后是否关闭图像")]
    public bool HideSpriteAfterBreakdown;

    //摧毁后的处理
    protected SpriteCustomRender SpriteCR;

    protected string BreakProg01BoolName = "Progress01";
    protected string BreakProg02BoolName = "Progress02";
    protected string BreakDownBoolName = "BreakDown";
    protected string DestroyBoolName = "Destroyed";

    [Header("屏幕抖动相关")]
    [Tooltip("抖动速度")]
    public float ShakeSpeed;
    [Tooltip("抖动距离")]
    public float ShakeDistance;
    [Tooltip("抖动次数")]
    public int ShakeNumber;

    /// <summary>
    /// Remaining fraction from 0 to 1 that picks the break stage. ActualValue and FixedTimes update
    /// it, and DestroyOnceTrigger leaves it unchanged.
    /// </summary>
    protected float curHPRate = 1;
    protected int BrokenProgressLimIndex = 3;

    [Header("")]
    [Tooltip("BrokenOnce是否延迟执行")]
    public bool DelyBroken;
    [Tooltip("执行BrokenOnce前延迟")]
    public float DelyBeforeBroken;
    [Tooltip("是否有延时动画")]
    public bool HasDelyAnim;
    [Tooltip("延时结束是否由动画触发")]
    public bool DelyContByAnim;
    protected Coroutine m_DelyBrokenCoro;

    #region 以下是准备被DungeonEditor cue的变量
    [Tooltip("光效列表")]
    public List<GameObject> LightEffectList = new List<GameObject>();

    #endregion

    protected override void Start()
    {
        base.Start();

        m_oriLocPos = transform.localPosition;
    }

    public override void AssignRelativeRoom(DungeonRoom room)
    {
        base.AssignRelativeRoom(room);
        // The room is also set here when the base call leaves it null.
        if (RelativeDungRoom == null)
        {
            RelativeDungRoom = room;
        }

        SpriteCR = BaseSprite.GetComponent<SpriteCustomRender>();

        BaseSprite.gameObject.SetActive(true);

        // State is reset so a respawned or pooled object starts intact and can be destroyed again.
        CurHP = MaxHP;
        CurTakeTimes = MaxTakeTimes;

        curHPRate = 1;
        CurBrokenProgIndex = 0;
        BreakState = StateOfBreak.Intact;
        m_ExcuteFlag = false;

        // A spawned object takes its current position as the reference instead of the one captured
        // in Start.
        if (IfFromSpawn)
            m_oriLocPos = transform.localPosition;

        if(HasAnim && MyAnimator)
        {
            // The animation event component gets a reference back to this trap so its events can
            // call into it.
            TrapAbility.BreakableTrapAnimEvent animEvt = MyAnimator.GetComponent<TrapAbility.BreakableTrapAnimEvent>();
            animEvt.MyBreakableTrap = this;
        }
    }

    /// <summary>
    /// 造成伤害
    /// </summary>
    /// <param name="actualDmg"></param>
    protected virtual void ActuTakeDamage(int actualDmg)
    {
        switch (DamageTakingType)
        {
            case TypeOfDamageTaking.ActualValue:
                {
                    // HP is clamped at 0. For example, MaxHP 90 and three hits of 40 give 50, 10
                    // and 0, which are rates 0.56, 0.11 and 0 and stages 1, 2 and 3.
                    if (CurHP - actualDmg > 0)
                        CurHP -= actualDmg;
                    else
                        CurHP = 0;

                    curHPRate = (float)CurHP / MaxHP;
                }
                break;
            case TypeOfDamageTaking.FixedTimes:
                {
                    // Each hit removes one use whatever the damage. With MaxTakeTimes 3 the rates
                    // are 0.6667, 0.3333 and 0. Both first values lie just above the 0.6666 and
                    // 0.3333 limits, so the stages reached are none, then 1, then 3.
                    if (CurTakeTimes - 1 > 0)
                        CurTakeTimes -= 1;
                    else
                        CurTakeTimes = 0;

                    curHPRate = (float)CurTakeTimes / MaxTakeTimes;
                }
                break;
            case TypeOfDamageTaking.DestroyOnceTrigger:
                {
                    // The object breaks on the first hit, and curHPRate is not changed here.
                    ActuBrokenOnce();
                }
                break;
            default:
                break;
        }

        // The hit flash plays for every damage type, including the hit that breaks the object.
        if(SpriteCR)
            SpriteCR.Z_StartFlashColorByHitted();

        if (IfHasBrokenProgress)
        {
            if ((curHPRate > 0.3333f) && curHPRate <= 0.6666f)
                ActuBreakActionByDmg(1);
            else if (curHPRate > 0 && curHPRate <= 0.3333f)
                ActuBreakActionByDmg(2);
            else if (curHPRate <= 0)
                ActuBreakActionByDmg(3);
        }
        else
        {
            // Without break stages, nothing happens until the rate reaches 0.
            if (curHPRate <= 0)
                ActuBrokenOnce();
        }
    }
    /// <summary>
    /// 根据不同伤害切换动画状态 / 碎裂程度
    /// </summary>
    /// <param name="breakProgIndex"></param>
    protected virtual void ActuBreakActionByDmg(int breakProgIndex)
    {
        // Stages only move forward, so a repeated or lower stage is ignored. A jump from 1 to 3
        // skips stage 2's bool and event.
        if (breakProgIndex <= CurBrokenProgIndex)
            return;

        CurBrokenProgIndex = breakProgIndex;
        switch (breakProgIndex)
        {
            case 1:
                {
                    MyAnimator.SetBool(BreakProg01BoolName, true);
                    BreakState = StateOfBreak.Broken;
                    BreakLv1Event();
                }
                break;
            case 2:
                {
                    MyAnimator.SetBool(BreakProg02BoolName, true);
                    // Stage 1's bool is cleared so that only one progress state is active in the
                    // animator.
                    MyAnimator.SetBool(BreakProg01BoolName, false);
                    BreakState = StateOfBreak.Broken;
                    BreakLv2Event();
                }
                break;
            case 3:
                {
                    BreakState = StateOfBreak.Destroyed;
                    BreakLv3Event();

                    // Stage 3 always goes down the destroy path, through any configured delay.
                    ActuBrokenOnce();
                }
                break;
        }
    }
    protected virtual void OnBreakDown()
    {
        if (IfHasShadow)
            ShadowSprite.gameObject.SetActive(false);
        if (!IfHasAnim)
            BaseSprite.gameObject.SetActive(false);

        QuitRoomRenderSort();
        // The object is kept, but moved 20 units along z from its original local position.
        transform.localPosition = m_oriLocPos + new Vector3(0, 0, 20);

        StartCoroutine(DelayEndLife());

        if (HideSpriteAfterBreakdown && BaseSprite)
            BaseSprite.gameObject.SetActive(false)
                ;
    }
    protected virtual IEnumerator DelayEndLife()
    {
        yield return new WaitForSeconds(0.1f);
        EndLife();
    }

    public virtual void EndLife()
    {
        // Only objects spawned through GizmosPool and still tracked by it go back to the pool;
        // placed ones stay in the scene.
        if (IfFromSpawn && MetalMindGameManager.GMInstance.GizmosPool.IsSpawned(transform))
            MetalMindGameManager.GMInstance.GizmosPool.Despawn(transform);

        // Stops a delay coroutine that may still be pending so it cannot run on an ended object.
        if (m_DelyBrokenCoro != null)
        {
            StopCoroutine(m_DelyBrokenCoro);
            m_DelyBrokenCoro = null;
        }
    }

    protected void ActuBrokenOnce()
    {
        // With a delay, the null check starts the countdown coroutine only once. With
        // DelyContByAnim nothing is scheduled, and DelyAnimEnd must finish the break.
        if (DelyBroken)
        {
            WorkBeforeBrokenOnceCount();

            if (HasDelyAnim)
                MyAnimator.SetBool("DelyBroken", true);
            if (!DelyContByAnim)
            {
                if (m_DelyBrokenCoro == null)
                    m_DelyBrokenCoro = StartCoroutine(DelyBrokenOnce());
            }
            else
                DelyBeforeBroken = 0;
        }
        else
        {
            ActuBrokenOnceFunc();
        }
    }
    protected IEnumerator DelyBrokenOnce()
    {
        yield return new WaitForSeconds(DelyBeforeBroken);
        ActuBrokenOnceFunc();
    }
    /// <summary>
    /// 若有DelyBroken的情况，则会执行这个方法
    /// </summary>
    protected virtual void WorkBeforeBrokenOnceCount()
    {

    }

    protected virtual void ActuBrokenOnceFunc()
    {
        // This guard keeps pieces, objects and effects from spawning twice when several hits or
        // the delay path call this.
        if (m_ExcuteFlag) return;
        m_ExcuteFlag = true;

        if (SpriteCR)
            SpriteCR.Z_StopFlashHittedColor();

        if (IfHasPiecesWhenDes)
            SpawnPiecesWhenDes();
        if (IfHasInteractObjWhenDes)
            SpawnInteractObj();

        if (IfHasEffectWhenDes)
            SpawnEffectWhenDes();

        if (IfHasShadow && CloseShadowWhenDes)
            ShadowSprite.enabled = false;

        for (int i = 0; i < LightEffectList.Count; i++)
            LightEffectList[i].SetActive(false);

        //判断是否有损坏过程，由动画触发下一步
        //若无则直接设置损毁状态
        if (IfHasBrokenProgress)
        {
            MyAnimator.SetBool(BreakDownBoolName, true);
            MyAnimator.SetBool(BreakProg01BoolName, false);
            MyAnimator.SetBool(BreakProg02BoolName, false);
        }
        else
        {
            OnBreakDown();
        }
    }

    /// <summary>
    /// 生成像素碎片
    /// </summary>
    protected virtual void SpawnPiecesWhenDes()
    {
        Vector3 tempPos;
        for (int i = 0; i < PiecesList.Count; i++)
        {
            // Each piece is placed at this object's x and y with z 0. A piece that has
            // PiecesGizmos is initialised at that point, with Vector3.zero as the second argument.
            Transform SpawnedPiece = MetalMindGameManager.GMInstance.GizmosPool.Spawn(PiecesList[i].transform);

            tempPos = new Vector3(transform.position.x, transform.position.y, 0);
            SpawnedPiece.transform.position = tempPos;

            PiecesGizmos spawnedPieceSc = SpawnedPiece.GetComponent<PiecesGizmos>();
            if (spawnedPieceSc)
            {
                spawnedPieceSc.InitPieceByGizmos(tempPos, Vector3.zero);
            }
        }
    }
    /// <summary>
    /// 生成可交互物体，例如宝箱等
    /// </summary>
    protected virtual void SpawnInteractObj()
    {
        Vector3 tempPos;
        for (int i = 0; i < InteractObjList.Count; i++)
        {
            Transform SpawnedInteractObj = MetalMindGameManager.GMInstance.InteractObjPool.Spawn(InteractObjList[i].transform);

            // InteractObjPos is needed whenever the list is not empty, and all objects share its x
            // and y with z 0.
            tempPos = new Vector3(InteractObjPos.position.x, InteractObjPos.position.y, 0);
            SpawnedInteractObj.transform.position = tempPos;
        }
    }
    protected virtual void SpawnEffectWhenDes()
    {
        if (EffectPreWhenDes == null)
            return;

        // EffectPos overrides the spawn point when it is assigned.
        m_desEffectPos = EffectPos ? EffectPos.position : transform.position;

        m_EffectOnDes = MetalMindGameManager.GMInstance.EffectPool.Spawn(EffectPreWhenDes).GetComponent<EffectAnimObj>();
        m_EffectOnDes.transform.position = m_desEffectPos;

        // The effect gets one sorting order above the base sprite so it draws over it.
        m_EffectOnDes.AssignSpriteRenderSort(BaseSprite.sortingOrder + 1);
    }

    /// <summary>
    /// 碎裂时需要让玩家移出Render视野
    /// </summary>
    public virtual void QuitRoomRenderSort()
    {
        // The object leaves the room's render-sort list so the room stops sorting it, and then
        // gets a fixed order of -11.
        if (RelativeDungRoom)
            RelativeDungRoom.UpdateNeedRenderSortObjList(this, false);

        UpdateSpriteRenderSort(-11);
    }

    /// <summary>
    /// 执行特殊的动画动作
    /// </summary>
    public virtual void SpecialAnimAction()
    {

    }

    public virtual void EnterDestroyedState()
    {
        // Clears BreakDown and turns the animator off, which keeps the last pose, before
        // OnBreakDown runs.
        if (IfHasBrokenProgress && MyAnimator)
            MyAnimator.SetBool(BreakDownBoolName, false);

        if (MyAnimator)
            MyAnimator.enabled = false;

        OnBreakDown();
    }
    public virtual void DelyAnimEnd()
    {
        // This only acts when the delay is meant to end from animation; otherwise the coroutine
        // started in ActuBrokenOnce finishes the break.
        if (!DelyContByAnim)
            return;

        MyAnimator.SetBool("PreComplete", false);
        ActuBrokenOnceFunc();
    }

    /// <summary>
    /// 损坏等级1时触发事件
    /// </summary>
    protected virtual void BreakLv1Event()
    {

    }
    /// <summary>
    /// 损坏等级2时触发事件
    /// </summary>
    protected virtual void BreakLv2Event()
    {

    }
    /// <summary>
    /// 损坏等级3时触发事件
    /// </summary>
    protected virtual void BreakLv3Event()
    {

    }

    /// <summary>
    /// The explicit interface members forward to the protected virtual Actu methods, so subclasses
    /// override those instead.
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
}
