/*
 * Drives a gravity device projectile from flight to collapse. While Inactived it flies until one
 * of three things happens: it comes within 1.5 units of the ordered position, it runs out of
 * MaxMovingTime, or it touches a layer 11 collider. GravityBloom then stops it, switches to the
 * larger collider on layer 16 and enters Blooming. While Blooming, trigger enters add avatars and
 * enemy projectiles to the tracked lists, and FixedUpdate steers each tracked object on a curve
 * toward the centre. Trigger exits or despawn events drop entries, OnBlackHoleCollapse may damage
 * and knock back tracked avatars, and OnRecycle releases whatever is still held.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using BodyEqAAb;
using Projectile;

/// <summary>
/// 重力黑洞装置
/// 绘制重力影响范围
/// </summary>
public class GravityDevice : RangeEffectPro
{
    /// <summary>
    /// Ability component read in InitDataByBodyEquip; it supplies the bloom radius scale, level and
    /// damage permit, so it must be set before a bloom or collapse runs.
    /// </summary>
    protected AAb_GravityBreaker MyGBAb;

    [Header("GravityDevice")]
    [Tooltip("中心视界部分")]
    public SpriteRenderer HorizonSp;
    [Tooltip("视界部分Animator")]
    public Animator HorizonAnim;
    [Tooltip("烟尘部分")]
    public SpriteRenderer SmokeEffectSp;
    [Tooltip("烟尘部分Animator")]
    public Animator SmokeEffectAnim;

    //状态机变量
    public StateOfGD GDState;
    [Tooltip("禁足debuff")]
    public Buff BanMoveDebuff;
    /// <summary>
    /// Buff last spawned in OnTriggerEnter, stored with the avatar's entry so that exact instance
    /// can be removed later.
    /// </summary>
    protected Buff tempSapwnedBuff;
    /// <summary>
    /// Scratch vector shared by both loops of ForceAllObjToMove; it only holds the current tick's
    /// turned heading.
    /// </summary>
    protected Vector3 m_tempCurMoveVec;

    [Tooltip("Ava被卷入的速度")]
    public float AvaDrawnSpeed;
    [Tooltip("发射物被卷入速度")]
    public float ProDrawnSpeed;
    [Tooltip("Ava被卷入时每秒变化的弧度")]
    public float DeltaRadianForAva = 0.9f;
    [Tooltip("Pro被卷入时每秒变化的弧度")]
    public float DeltaRadianForPro = 1.3f;
    [Tooltip("黑洞中心区域半径")]
    public float CenternRadius;
    [Tooltip("激活前最大移动时间")]
    public float MaxMovingTime;
    /// <summary>
    /// Seconds spent flying while Inactived; reset on bloom and on despawn.
    /// </summary>
    protected float CurMovingTime;

    protected Vector3 OrderedTargetPos;
    /// <summary>
    /// Bloom duration copied from the ability at init; BloomTimer compares HasBloomedTime against
    /// it.
    /// </summary>
    protected float BloomLastTime;
    protected float HasBloomedTime = 0;

    //音效
    [Tooltip("黑洞绽放音效")]
    public GameObject BloomSoundPre;
    [Tooltip("黑洞持续运行音效")]
    public GameObject WorkingSEPre;
    /// <summary>
    /// Looping sound handle set in OnMainBloomFinish and stopped in OnBlackHoleCollapse when
    /// present.
    /// </summary>
    SoundEffectObj WorkingSE;
    [Tooltip("黑洞结束音效")]
    public GameObject EndSoundPre;

    /// <summary>
    /// Avatars currently pulled, each with the debuff it received on entry so the same instance can
    /// be removed on exit, end or recycle.
    /// </summary>
    public List<TargetAddedAvaSitu> TargetAddedAvaList = new List<TargetAddedAvaSitu>();
    protected List<TargetAddedAvaSitu> IgnoredAvaList = new List<TargetAddedAvaSitu>();
    /// <summary>
    /// Enemy projectiles currently pulled; their own movement stays off while they are listed.
    /// </summary>
    public List<TargetAddedProSitu> TargetAddedProList = new List<TargetAddedProSitu>();
    protected List<TargetAddedProSitu> IgnoredProList = new List<TargetAddedProSitu>();

    [Tooltip("3级技能结束时造成的百分比伤害")]
    public float DmgRateWhenOver = 0.15f;
    [Tooltip("3级结束时击退速度")]
    public float HitBackVelocity = 12;
    [Tooltip("3级结束时击退时间")]
    public float HitBackTime = 0.3f;

    /// <summary>
    /// 重力黑洞装置状态
    /// </summary>
    public enum StateOfGD
    {
        /// <summary>
        /// 非激活状态
        /// 设置关闭状态
        /// </summary>
        Inactived,
        /// <summary>
        /// 装置开启中
        /// </summary>
        Blooming
    }
    /// <summary>
    /// 被吸Ava的临时位置和速度数据
    /// </summary>
    public struct TargetAddedAvaSitu
    {
        public BasicAvatar Ava;
        public Buff Debuff;
        //不可变量
        public Vector3 OriginVec;
        /// <summary>
        /// Unit vector from the object toward the centre, rewritten every tick while the object is
        /// outside the central radius.
        /// </summary>
        public Vector3 TargetVec;
        //可变量
        public Vector3 CurMoveVec;
        /// <summary>
        /// Turn rate in radians per second, starting at 1 and growing each tick, so the curve
        /// tightens the longer the object is pulled.
        /// </summary>
        public float RotateStep;
    }
    /// <summary>
    /// 被吸Pro的临时位置和速度数据
    /// </summary>
    public struct TargetAddedProSitu
    {
        public BasicProjectile Pro;
        //不可变量
        public Vector3 OriginVec;
        public Vector3 TargetVec;
        //可变量
        public Vector3 CurMoveVec;
        public float RotateStep;
    }




    /// <summary>
    /// Restores the flying setup for a pooled reuse: layer 8, Bullet type, Inactived, movable, with
    /// both bloom visuals hidden.
    /// </summary>
    protected override void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        base.OnSpawned(pool);
        this.transform.localScale = Vector3.one;
        this.gameObject.layer = 8;
        ProjectileType = TypeOfProjectile.Bullet;
        GDState = StateOfGD.Inactived;
        CanMove = true;
        HasBloomedTime = 0;
        HorizonSp.gameObject.SetActive(false);
        SmokeEffectSp.gameObject.SetActive(false);
    }
    /// <summary>
    /// Clears all tracked and ignored lists and returns to collider 0 with trigger judging off, so
    /// a reused device starts with no leftover targets.
    /// </summary>
    protected override void OnDespawned()
    {
        base.OnDespawned();
        TargetAddedAvaList.Clear();
        IgnoredAvaList.Clear();
        TargetAddedProList.Clear();
        IgnoredProList.Clear();
        SwitchCollider(0);
        CanJudgeTrigger = false;
        CurMovingTime = 0;
    }

    /// <summary>
    /// Reads the target position and bloom duration once from the launching ability's
    /// AAb_GravityBreaker; they are value copies, so later changes on the ability do not reach
    /// them.
    /// </summary>
    public override void InitDataByBodyEquip(BodyEquipment e, AbActBodyEqLaunchPro act)
    {
        base.InitDataByBodyEquip(e, act);
        MyGBAb = act.RelativeBEAAb.GetComponent<AAb_GravityBreaker>();
        OrderedTargetPos = MyGBAb.SkillOrderedTargetPos;
        BloomLastTime = MyGBAb.CurBlackHoleLastTime;
    }
    /// <summary>
    /// 改变发射物排序层次
    /// </summary>
    public override void ChangeRenderSortIndex(int index)
    {
        base.ChangeRenderSortIndex(index);
        // Also sets the main sprite's order; GravityBloom passes 0 and OnAtkJudgeEnd passes 500.
        this.MySpriteRenderer.sortingOrder = index;
    }

    protected override void Update()
    {
        base.Update();

    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // CheckHasArrived returns at once after bloom, so from then on only the Blooming branch
        // does work; inside FixedUpdate, Time.deltaTime is the fixed step.
        CheckHasArrived();
        if (GDState == StateOfGD.Blooming)
        {
            BloomTimer();
                ForceAllObjToMove();
        }
    }
    /// <summary>
    /// 判断重力发生装置是否到达指定位置
    /// </summary>
    public void CheckHasArrived()
    {
        if (GDState != StateOfGD.Inactived)
            return;
            // Time accumulates only while Inactived, because GravityBloom switches the state and
            // the check above then returns early.
            CurMovingTime += Time.deltaTime;
            // Within the time limit the device blooms once it is within 1.5 units of the target;
            // past the limit it blooms wherever it is, so with MaxMovingTime 2 travel lasts about
            // 2 seconds at most.
            if (CurMovingTime <= MaxMovingTime)
            {
            float dis = Vector3.Distance(OrderedTargetPos, this.transform.position);
            if (dis <= 1.5f)
                    GravityBloom();
            }
            else
            {
                GravityBloom();
            }
    }

    protected void GravityBloom()
    {
        CanMove = false;
        CurMovingTime = 0;
        // Zeroes the rotation so the bloom collider and sprites drop the flight heading.
        this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        // Starts the attack judgement before the state flips; OnAtkJudgeStart copies the sprite
        // order to the smoke here, which is before ChangeRenderSortIndex(0) below.
        OnAtkJudgeStart();
        GDState = StateOfGD.Blooming;
        ProjectileType = TypeOfProjectile.MeleeRange;
        this.gameObject.layer = 16;
        // Collider 1 on layer 16 replaces the flight collider; OnDespawned switches back to
        // collider 0.
        SwitchCollider(1);
        ChangeRenderSortIndex(0);
        // Pull radius is the base radius times the current scale rate, e.g. 2 × 1.5 gives a 3 unit
        // capsule.
        ProjCollList[1].GetComponent<CapsuleCollider>().radius = MyGBAb.OriBlackHoleRadius * MyGBAb.CurBlackHoleScaleRate;
        // Smoke is scaled to 0.7 at level 1 and to full size at levels 2 and 3; any other level
        // leaves the scale as it was.
        switch (MyGBAb.CurAAbLevel)
        {
            case BasicBEActiveAb.LevelOfAAb.Lv1:
                SmokeEffectSp.transform.localScale = Vector3.one * 0.7f;
                break;
            case BasicBEActiveAb.LevelOfAAb.Lv2:
            case BasicBEActiveAb.LevelOfAAb.Lv3:
                SmokeEffectSp.transform.localScale = Vector3.one * 1f;
                break;
        }
        AudioManager.PlaySoundEffect(BloomSoundPre, this.transform.position);
    }
    protected void BloomTimer()
    {
        HasBloomedTime += Time.deltaTime;
        // After BloomLastTime seconds of blooming the attack judgement ends and the count restarts
        // from zero; the state is not changed here.
        if(HasBloomedTime>=BloomLastTime)
        {
            OnAtkJudgeEnd();
            HasBloomedTime = 0;
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        // While blooming, objects are captured only when CanJudgeTrigger is set; while flying,
        // layer 11 contact blooms early.
        if (GDState == StateOfGD.Blooming)
        {
            if (CanJudgeTrigger)
            {
                //角色碰撞体
                if (other.gameObject.layer == 12)
                {
                    BasicAvatar m_tempAva = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                    // Applies a level 1 behaviour limit sourced from this device's avatar, keeping
                    // the buff so the exact instance can be removed later.
                    tempSapwnedBuff = m_tempAva.SpawnAndAssignBuff(m_tempAva.GeneralBehavLimBuffPre, RelativeAvatar, BehavLimitDebuff.TypeOfBehavLimit.Lv1);
                    m_tempAva.CheckBuffAndAdd(tempSapwnedBuff);
                    Vector3 VectorForTarget = (this.transform.position - m_tempAva.transform.position).normalized;
                    // The starting heading is the inward direction turned 75 degrees about -Z, so
                    // the avatar first moves sideways and is steered inward over later ticks.
                    Vector3 VectorForOrigin = Quaternion.AngleAxis(75, -Vector3.forward) * VectorForTarget;

                    TargetAddedAvaSitu fordebutAvaData = new TargetAddedAvaSitu();
                    fordebutAvaData.Ava = m_tempAva;
                    fordebutAvaData.Debuff = tempSapwnedBuff;
                    fordebutAvaData.OriginVec = VectorForOrigin;
                    fordebutAvaData.TargetVec = VectorForTarget;
                    fordebutAvaData.CurMoveVec = VectorForOrigin;
                    fordebutAvaData.RotateStep = 1;
                    TargetAddedAvaList.Add(fordebutAvaData);
                    // The subscription lets a despawned avatar drop its own entry through
                    // RemoveDespawnedAva.
                    fordebutAvaData.Ava.OnDespawnRR += RemoveDespawnedAva;
                }
                if (other.gameObject.layer == 8)
                {
                    BasicProjectile m_tempPro = other.gameObject.GetComponent<ProCollider>().RelativePro;
                    // Only enemy projectiles that allow forced movement are captured; each stops
                    // moving on its own and is faced 60 degrees off the inward line.
                    if (m_tempPro.ProjectileCamp == CampOfProjectile.EnermyPro && m_tempPro.CanBeForcedToMove)
                    {
                        m_tempPro.CanMove = false;
                        Vector3 VectorForTarget = (this.transform.position - m_tempPro.transform.position).normalized;
                        Vector3 VectorForOrigin = Quaternion.AngleAxis(60, -Vector3.forward) * VectorForTarget ;
                        m_tempPro.transform.up = VectorForOrigin;

                        TargetAddedProSitu fordebutProData = new TargetAddedProSitu();
                        fordebutProData.Pro = m_tempPro;
                        fordebutProData.OriginVec = VectorForOrigin;
                        fordebutProData.TargetVec = VectorForTarget;
                        fordebutProData.CurMoveVec = VectorForOrigin;
                        fordebutProData.RotateStep = 1;
                        TargetAddedProList.Add(fordebutProData);
                        fordebutProData.Pro.OnDespawnRR += RemoveDespawnedPro;
                    }
                }
            }
        }
        else if (GDState == StateOfGD.Inactived)
        {
            // Layer 11 contact during flight blooms at once, without waiting to arrive.
            if (other.gameObject.layer == 11)
            {
                CanMove = false;
                GravityBloom();
            }
        }
    }
    /// <summary>
    /// Leaving the pull collider releases the object: avatars lose their debuff and enemy
    /// projectiles regain movement.
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {
        if (GDState == StateOfGD.Blooming)
        {
            if(CanJudgeTrigger)
            {
                if (other.gameObject.layer == 12)
                {
                    BasicAvatar m_tempAva = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                    FindTheAvaToRemoveBuff(m_tempAva.gameObject);
                }
                else if (other.gameObject.layer == 8)
                {
                    BasicProjectile m_tempPro = other.gameObject.GetComponent<ProCollider>().RelativePro;
                    if (m_tempPro.ProjectileCamp == CampOfProjectile.EnermyPro)
                    {
                        FindTheProToRemove(other.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only on the first entry whose avatar owns go. An alive avatar is stopped and its stored
    /// debuff ended as BeSuspended; a dead one is just dropped. With no match the list is
    /// unchanged.
    /// </summary>
    public void FindTheAvaToRemoveBuff(GameObject go)
    {
        bool keepOn = true;
        int HasTraversedNum = 0;
        for (int i = 0; i < TargetAddedAvaList.Count; i++)
        {
            if (keepOn)
            {
                if (TargetAddedAvaList[i].Ava.gameObject == go)
                {
                    keepOn = false;
                    if (TargetAddedAvaList[i].Ava.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
                    {
                        TargetAddedAvaList[i].Ava.StopMoving();
                        TargetAddedAvaList[i].Ava.RemoveBuffByIns(TargetAddedAvaList[i].Debuff, Buff.TypeOfEnding.BeSuspended);
                        TargetAddedAvaList.Remove(TargetAddedAvaList[i]);
                    }
                    else
                        TargetAddedAvaList.Remove(TargetAddedAvaList[i]);
                }
                else
                    HasTraversedNum++;
            }
        }
    }
    /// <summary>
    /// Releases the first matching projectile entry and gives it back its own movement.
    /// </summary>
    public void FindTheProToRemove(GameObject go)
    {
        bool keepOn = true;
        int HasTraversedNum = 0;
        for (int i = 0; i < TargetAddedProList.Count; i++)
        {
            if (keepOn)
            {
                if (TargetAddedProList[i].Pro.gameObject == go)
                {
                    keepOn = false;
                    TargetAddedProList[i].Pro.CanMove = true;
                    TargetAddedProList.Remove(TargetAddedProList[i]);
                }
                else
                    HasTraversedNum++;
            }
        }
    }

    /// <summary>
    /// Despawn callback that removes the first entry for the avatar and returns; no debuff is
    /// removed here.
    /// </summary>
    public void RemoveDespawnedAva(BasicAvatar ba)
    {
        for (int i = 0; i < TargetAddedAvaList.Count; i++)
        {
            if (TargetAddedAvaList[i].Ava == ba)
            {
                TargetAddedAvaList.Remove(TargetAddedAvaList[i]);
                return;
            }
        }
    }
    public void RemoveDespawnedPro(BasicProjectile bp)
    {
        for (int i = 0; i < TargetAddedProList.Count; i++)
        {
            if (TargetAddedProList[i].Pro == bp)
            {
                TargetAddedProList.Remove(TargetAddedProList[i]);
                return;
            }
        }
    }
    /// <summary>
    /// 重力黑洞持续运行中强制所有被影响对象移动
    /// </summary>
    public void ForceAllObjToMove()
    {
        // Each tick, an object outside CenternRadius has its stored heading turned toward the
        // centre by at most RotateStep × dt radians; inside that radius it heads straight in.
        for (int i = 0; i < TargetAddedAvaList.Count; i++)
        {
            // Squared distance, compared with CenternRadius squared; the 0.2 and 0.5 thresholds
            // below are squared too, so they mean about 0.45 and 0.71 units.
            float dis = Vector3.SqrMagnitude(this.transform.position - TargetAddedAvaList[i].Ava.transform.position);
            Vector3 targetVec = (this.transform.position - TargetAddedAvaList[i].Ava.transform.position).normalized;

            if (dis > Mathf.Pow(CenternRadius, 2))
            {
                #region 转弯
                // Example with dt 0.02: RotateStep 1 grows to 1.018, which allows a turn of about
                // 0.0204 rad this tick; the rate keeps climbing, so the spiral closes.
                float rotateStep = TargetAddedAvaList[i].RotateStep + DeltaRadianForAva * Time.deltaTime;
                m_tempCurMoveVec = Vector3.RotateTowards(TargetAddedAvaList[i].CurMoveVec, targetVec, rotateStep * Time.deltaTime, 0);
                TargetAddedAvaSitu fordebutData = new TargetAddedAvaSitu();
                fordebutData.Ava = TargetAddedAvaList[i].Ava;
                fordebutData.Debuff = TargetAddedAvaList[i].Debuff;

                fordebutData.OriginVec = TargetAddedAvaList[i].OriginVec;
                fordebutData.TargetVec = targetVec;
                fordebutData.CurMoveVec = m_tempCurMoveVec;
                fordebutData.RotateStep = rotateStep;

                // The list indexer returns a struct copy, so the rebuilt value must be written
                // back for the new heading and RotateStep to persist.
                TargetAddedAvaList[i] = fordebutData;
                TargetAddedAvaList[i].Ava.BeForcedKeepMoving(m_tempCurMoveVec, AvaDrawnSpeed);
                #endregion
            }
            else if(dis>0.2f)
            {
                // Inside the centre radius the avatar is pulled straight in at AvaDrawnSpeed until
                // it is within about 0.45 units, and then it is stopped.
                TargetAddedAvaList[i].Ava.BeForcedKeepMoving(targetVec, AvaDrawnSpeed);
            }
            else
                TargetAddedAvaList[i].Ava.StopMoving();
        }

            for (int i = 0; i < TargetAddedProList.Count; i++)
        {
            float dis = Vector3.SqrMagnitude(this.transform.position - TargetAddedProList[i].Pro.transform.position);
            Vector3 targetVec = (this.transform.position - TargetAddedProList[i].Pro.transform.position).normalized;
            if (dis > Mathf.Pow(CenternRadius, 2))
            {
                #region 转弯
                float rotateStep = TargetAddedProList[i].RotateStep + DeltaRadianForPro * Time.deltaTime;
                m_tempCurMoveVec = Vector3.RotateTowards(TargetAddedProList[i].CurMoveVec, targetVec, rotateStep * Time.deltaTime, 0);
                TargetAddedProSitu fordebutData = new TargetAddedProSitu();
                fordebutData.Pro = TargetAddedProList[i].Pro;
                fordebutData.OriginVec = TargetAddedProList[i].OriginVec;
                fordebutData.TargetVec = targetVec;
                fordebutData.CurMoveVec = m_tempCurMoveVec;
                fordebutData.RotateStep = rotateStep;

                TargetAddedProList[i] = fordebutData;
                TargetAddedProList[i].Pro.BeForcedToMove(m_tempCurMoveVec, ProDrawnSpeed);
                #endregion
            }
            else if (dis > 0.5f)
            {
                // Projectiles move straight in until they are within about 0.71 units, and then
                // they are eliminated.
                TargetAddedProList[i].Pro.BeForcedToMove(targetVec, ProDrawnSpeed);
            }
            else
                TargetAddedProList[i].Pro.EnterTheEndOfPro(TypeOfProEndLife.BeEliminated);
        }
    }
    public override void OnAtkJudgeStart()
    {
        base.OnAtkJudgeStart();
        ProjectileAnim.SetBool("Bloom", true);
        SmokeEffectSp.gameObject.SetActive(true);
        // The smoke takes the main sprite's current order, so both draw at the same layer.
        this.SmokeEffectSp.sortingOrder = MySpriteRenderer.sortingOrder;
    }
    /// <summary>
    /// Signals the end animations on both parts and pushes the sprite order to 500.
    /// </summary>
    public override void OnAtkJudgeEnd()
    {
        base.OnAtkJudgeEnd();
        HorizonAnim.SetBool("End", true);
        SmokeEffectAnim.SetBool("End", true);
        ProjectileAnim.SetBool("Bloom", false);
        ChangeRenderSortIndex(500);
    }

    /// <summary>
    /// Releases every tracked object: avatars are stopped and their debuffs ended as BeSuspended,
    /// still-spawned projectiles are eliminated, and both lists are emptied.
    /// </summary>
    public void EndBlackHole()
    {
        for (int i = 0; i < TargetAddedAvaList.Count; i++)
        {
            TargetAddedAvaList[i].Ava.StopMoving();
            TargetAddedAvaList[i].Ava.RemoveBuffByIns(TargetAddedAvaList[i].Debuff, Buff.TypeOfEnding.BeSuspended);
        }
        TargetAddedAvaList.Clear();
        for (int i = 0; i < TargetAddedProList.Count; i++)
        {
            // Projectiles no longer in the Spawned state are only dropped from the list.
            if(TargetAddedProList[i].Pro.ProSpawnState == StateOfProSpawn.Spawned)
            {
                TargetAddedProList[i].Pro.EnterTheEndOfPro(TypeOfProEndLife.BeEliminated);
            }
        }
        TargetAddedProList.Clear();
    }

    public void OnMainBloomFinish()
    {
        // Shows the horizon at the top sort layer and starts the looping working sound.
        HorizonSp.gameObject.SetActive(true);
        HorizonSp.sortingOrder = MetalMindGameManager.GMInstance.TopRenderSortLayer;
        WorkingSE = AudioManager.PlaySoundEffect(WorkingSEPre, this.transform.position);
    }
    public void OnBlackHoleCollapse()
    {
        // Stops the working sound if one was started, then plays the end sound.
        if (WorkingSE)
            WorkingSE.StopAndDespawnSFX();
        AudioManager.PlaySoundEffect(EndSoundPre, this.transform.position);
        // Damage and knockback happen only with the ability's permit and only to avatars that are
        // still alive.
        if (MyGBAb.CauseDmgPermit)
        {
            for (int i = 0; i < TargetAddedAvaList.Count; i++)
            {
                if (TargetAddedAvaList[i].Ava.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
                {
                    // Damage is round((max shield + max structure) × DmgRateWhenOver), e.g. (200 +
                    // 300) × 0.15 = 75.
                    int dmg = Mathf.RoundToInt((TargetAddedAvaList[i].Ava.MaxShieldValue + TargetAddedAvaList[i].Ava.MaxStructValue) * DmgRateWhenOver);
                    TargetAddedAvaList[i].Ava.GetHittedJudgement(this, BasicAvatar.TypeOfDmgOrHeal.Normal, dmg, TargetAddedAvaList[i].Ava.transform.position);
                    Vector3 hitBackvec = (TargetAddedAvaList[i].Ava.transform.position - this.transform.position).normalized;
                    // Pushes the avatar outward from the centre at HitBackVelocity for HitBackTime
                    // under a level 2 behaviour limit.
                    TargetAddedAvaList[i].Ava.StartHitBackForceMove(this, hitBackvec, HitBackVelocity, HitBackTime, BehavLimitDebuff.TypeOfBehavLimit.Lv2);
                }
            }
        }
    }
    protected override void OnRecycle(TypeOfProEndLife endLifeType)
    {
        // Releases all targets before the base recycle runs.
        EndBlackHole();           
        base.OnRecycle(endLifeType);
    }
}
