/*
 * Moves pooled debris pieces after they spawn, either in an arc under coded gravity with one
 * ground bounce or in a straight line slowed by a damping curve. A spawner calls an Init method to
 * pick speed, direction and floor height; FixedUpdate then drives movement, the lifetime fade-out
 * and jam detection each step. Trigger callbacks track obstacle, layer-21 and layer-22 contacts,
 * bounce pieces off terrain or despawn them, and feed the jam counters. When its own motion ends,
 * ChangeMoveState hands the piece to outside force, and an explosion can instead push it along a
 * raycast-reflected path. Sound handles are started on spawn and released on despawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Pixeye.Unity;

public class PiecesGizmos : BasicGizmos {

    [Header ("生成出的碎片型gizmos")]

    [Tooltip ("等待多长时间后会被自动回收")]
    public float MaxJamWaitTime;

    [Tooltip ("卡住时是否自动回收")]
    public bool AutoKilledWhenJam;

    [HideInInspector]
    public bool CanMove;

    /// <summary>
    /// Per-piece motion settings; each min/max pair is sampled with Random.Range when a piece is
    /// initialised.
    /// </summary>
    [System.Serializable]
    public struct GizmovementOption {
        [Tooltip ("不可弹跳则撞击障碍物后直接消失")]
        public bool CanBounce;

        [Tooltip ("最大弹跳次数")]
        public int MaxBounceTime;

        [Tooltip ("弹跳用障碍物层级")]
        public LayerMask BounceLayer;

        [Tooltip ("无重力移动按直线移动，不具备撞击地面弹跳的效果")]
        public bool MoveWithGravity;

        /// <summary>
        /// Added to the vertical speed every physics step as given, so it must be negative for a
        /// piece to fall back; Reflect's shell cap uses its magnitude.
        /// </summary>
        [Tooltip ("重力弹跳方式下重力大小")]
        public float Gravity;

        [Tooltip ("移动时是否旋转")]
        public bool MoveWithRotate;

        [Tooltip ("初始最小移动速度")]
        public float MinMoveSpd;

        [Tooltip ("初始最大移动速度")]
        public float MaxMoveSpd;

        [Tooltip ("初始最小旋转速度")]
        public float MinRotateSpd;

        [Tooltip ("初始最大旋转速度")]
        public float MaxRotateSpd;

        [Tooltip ("最小移动高度（用于重力移动）")]
        public float MinHeight;

        [Tooltip ("最大移动高度（用于重力移动）")]
        public float MaxHeight;

        [Tooltip ("最小初始朝向角度（与水平方向）")]
        public float MinOriHAngle;

        [Tooltip ("最大初始朝向角度（与水平方向）")]
        public float MaxOriHAngle;

        [Tooltip ("最小位移时长（用于直线移动）")]
        public float MinMoveTime;

        [Tooltip ("最大移动时长（用于直线移动）")]
        public float MaxMoveTime;

        /// <summary>
        /// Sampled at elapsed/total move time, and speed is scaled by one minus the value, so a
        /// curve rising from 0 to 1 brings the piece to rest at the end of its move time.
        /// </summary>
        [Tooltip ("速度衰减曲线（兼用于旋转速度衰减，如果有旋转的话）")]
        public AnimationCurve DampCurve;
    }

    [Tooltip ("运动结束时是否对层级进行调整")]
    public bool WillChangeLayerByEndState;

    /// <summary>
    /// True while inside a layer-21 trigger; with WillChangeLayerByEndState, ChangeMoveState then
    /// despawns the piece instead of re-sorting it.
    /// </summary>
    protected bool m_IsInVisualObs;

    public GizmovementOption CurGizmovementOption;

    /// <summary>
    /// Only the first landing reflects; later landings go to HeightCheck.
    /// </summary>
    public int m_BounceTimeOnGround;

    /// <summary>
    /// World y treated as the floor in gravity mode.
    /// </summary>
    protected float m_ExpectGroundHeight;

    /// <summary>
    /// Height budget for shell bounces: Reflect caps a shell's rebound to it and shrinks it after
    /// wall hits.
    /// </summary>
    protected float m_ExpectVertMovementDis;

    /// <summary>
    /// Vertical speed in gravity mode, kept apart from m_CurrentOri, which then holds only the
    /// horizontal part.
    /// </summary>
    protected float m_SpdOfG;

    protected int m_BounceTimeOnObstacle;

    protected float m_RotateSpd;

    protected float m_CurSpd;

    /// <summary>
    /// In gravity mode the horizontal velocity (x only); in straight mode a unit direction that
    /// movement scales by the damped m_CurSpd.
    /// </summary>
    protected Vector3 m_CurrentOri;

    protected float m_TargetMoveTime;

    protected float m_PassedMoveTime;

    protected bool m_IsShellType;

    protected Coroutine m_ShellAdditiMovement;

    [Tooltip ("")]
    public GizmosAct_BasicOnInitFunction GizInitFunction;

    public Collider CurCollider;

    [Foldout ("音效相关", true)]
    [Tooltip ("生成时产生的一次性音效")]
    public GameObject OnSpawnOnceSFXPre;

    [Tooltip ("生命周期内循环的音效")]
    public GameObject LifeLoopSFXPre;

    protected SoundEffectObj LifeLoopSFX;

    [Foldout ("音效相关", false)]
    [Tooltip ("弹跳时产生的音效")]
    public List<GameObject> BounceSFXPreList;

    /// <summary>
    /// Set when the lifetime fade starts so it starts only once per life.
    /// </summary>
    protected bool m_IsOnRecycle;

    protected float m_JammdTime;

    /// <summary>
    /// Net layer-11 contacts, updated each step from m_enterObs and m_leftObs, which count enters
    /// and exits since the previous step.
    /// </summary>
    protected int m_AttachedObsNum;

    protected int m_enterObs;
    protected int m_leftObs;

    protected bool m_IsOnCliff;

    protected override void OnSpawned () {
        base.OnSpawned ();
        m_IsOnRecycle = false;
        m_CurLifeTime = 0f;

        // The lifetime fade leaves the sprite at zero alpha, so a reused piece is made opaque
        // again.
        if (BaseSprite) {
            BaseSprite.DOFade (1f, 0.01f);
        }

        PlayOnSpawnOnceSFX ();

        PlayLifeLoopSFX ();
    }

    protected override void OnDespawned () {
        base.OnDespawned ();

        // Per-life state is reset so a pooled instance starts its next life with no bounces,
        // contacts, explosion flight or ignored triggers.
        m_IsInVisualObs = false;

        m_BounceTimeOnGround = 0;

        m_BounceTimeOnObstacle = 0;

        m_AttachedObsNum = 0;

        m_EffectByExplosion = false;

        m_FlyCoro = null;

        m_IgnoreCollider = false;

        StopLifeLoopSFX ();
    }

    [Tooltip ("")]
    public float DelayRecycleTime = 0.6f;

    /// <summary>
    /// Sets motion state directly instead of sampling CurGizmovementOption; the ground bounce count
    /// is cleared so the next landing bounces again.
    /// </summary>
    public virtual void InitCommonData (float expectHeight, float expectVertMoveDis, float spdOfG, float curSpd, float rotateSpd, Vector3 currentOri, bool isShellType) {

        m_BounceTimeOnGround = 0;

        m_ExpectGroundHeight = expectHeight;

        m_ExpectVertMovementDis = expectVertMoveDis;

        m_SpdOfG = spdOfG;

        m_CurSpd = curSpd;

        m_RotateSpd = rotateSpd;

        m_CurrentOri = currentOri;

        m_IsShellType = isShellType;
    }

    /// <summary>
    /// Same setup for pieces that are not shells.
    /// </summary>
    public virtual void InitCommonData (float expectHeight, float expectVertMoveDis, float spdOfG, float curSpd, float rotateSpd, Vector3 currentOri) {
        InitCommonData (expectHeight, expectVertMoveDis, spdOfG, curSpd, rotateSpd, currentOri, false);
    }

    /// <summary>
    /// Forwards the spawn source to the optional GizInitFunction.
    /// </summary>
    public virtual void InitGizmos<T> (T callingSource) {
        if (GizInitFunction) {
            GizInitFunction.OnInit<T> (callingSource);
        }
    }

    /// <summary>
    /// Launches a piece from centerPosition. It samples speed and spin, aims the piece, then either
    /// splits the velocity for gravity mode or picks a move time for straight mode. Example: up
    /// (0.6, 0.8) with speed 5 gives m_CurrentOri (3, 4); gravity mode turns this into m_SpdOfG 4
    /// and horizontal (3, 0, 0).
    /// </summary>
    public virtual void InitPieceByGizmos (Vector3 centerPosition, Vector3 outsideForce) {

        CanMove = true;

        IfFromSpawn = true;

        m_CurSpd = Random.Range (CurGizmovementOption.MinMoveSpd, CurGizmovementOption.MaxMoveSpd);

        if (CurGizmovementOption.MoveWithRotate) {
            // Equal odds of either spin direction.
            float temp = Random.value;
            m_RotateSpd = Random.Range (CurGizmovementOption.MinRotateSpd, CurGizmovementOption.MaxRotateSpd) * (temp >= 0.5f ? 1 : -1);
        }

        // With no meaningful outside force (magnitude at most 0.01) the piece's own up is used;
        // either way the direction is turned by a random angle within ±90° around z.
        if (outsideForce.magnitude <= 0.01f) {
            transform.up = Quaternion.Euler (0f, 0f, Random.Range (-1f, 1f) * 90f) * transform.up;
        }
        else {
            transform.up = Quaternion.Euler (0f, 0f, Random.Range (-1f, 1f) * 90f) * outsideForce;
        }

        m_CurrentOri = transform.up * m_CurSpd;

        if (CurGizmovementOption.MoveWithGravity) {
            // The floor sits a random MinHeight..MaxHeight above the centre's y, so pieces land at
            // varied heights.
            m_ExpectGroundHeight = centerPosition.y + Random.Range (CurGizmovementOption.MinHeight, CurGizmovementOption.MaxHeight);

            m_SpdOfG = Vector3.Project (m_CurrentOri, Vector3.up).y;

            m_CurrentOri = Vector3.Project (m_CurrentOri, Vector3.right);
        }
        else {
            m_TargetMoveTime = Random.Range (CurGizmovementOption.MinMoveTime, CurGizmovementOption.MaxMoveTime);

            // Unit direction only; GizmosMovement applies the damped m_CurSpd.
            m_CurrentOri = transform.up;
        }

        // Moving pieces use sorting order -5 and pieces that have stopped use -6, so moving debris
        // draws above resting debris.
        BaseSprite.sortingOrder = -5;
    }

    /// <summary>
    /// Launches a piece thrown off baseObj in gravity mode. A random side (dir ±1) flips the tilt
    /// angle, the floor is set relative to baseObj's y, and the piece draws one sorting step above
    /// baseObj's sprite. Example: angle 30 with dir −1 tilts 30° to the other side.
    /// </summary>
    public virtual void InitThrowedTypeGiz (BasicObj baseObj) {

        IfFromSpawn = true;

        CanMove = true;

        // Forces gravity and spin whatever the configured option says; the struct field keeps
        // these values for later lives too.
        CurGizmovementOption.MoveWithGravity = true;

        CurGizmovementOption.MoveWithRotate = true;

        float directionTemp = Random.Range (0f, 1f);

        int dir = directionTemp < 0.5f ? -1 : 1;

        m_ExpectGroundHeight = baseObj.transform.position.y + Random.Range (CurGizmovementOption.MinHeight, CurGizmovementOption.MaxHeight);

        m_BounceTimeOnGround = 0;

        m_RotateSpd = Random.Range (CurGizmovementOption.MinRotateSpd, CurGizmovementOption.MaxRotateSpd);

        m_CurSpd = Random.Range (CurGizmovementOption.MinMoveSpd, CurGizmovementOption.MaxMoveSpd);

        float angle = Random.Range (CurGizmovementOption.MinOriHAngle, CurGizmovementOption.MaxOriHAngle);

        transform.up = Quaternion.Euler (0f, 0f, angle * dir) * transform.up;

        m_CurrentOri = transform.up * m_CurSpd;

        // The vertical part goes to m_SpdOfG, and projecting onto right keeps only x.
        m_SpdOfG = Vector3.Project (m_CurrentOri, Vector3.up).y;

        m_CurrentOri = Vector3.Project (m_CurrentOri, Vector3.right);

        BaseSprite.sortingOrder = baseObj.BaseSprite.GetComponent<SpriteRenderer> ().sortingOrder + 1;
    }

    protected override void FixedUpdate () {
        base.FixedUpdate ();

        OnLifeTimeUpdate ();
    }

    protected virtual void OnLifeTimeUpdate () {
        
        // Pieces that were not spawned move only through CanMoveByOutside, and the rest of this
        // method applies to spawned pieces only.
        if (CanMoveByOutside || IfFromSpawn) {
            GizmosMovement ();
        }

        if (!IfFromSpawn) {
            return;
        }

        // Duration pieces age by fixedDeltaTime; on reaching LifeTime they fade out over one
        // second and then despawn.
        if (ExistType == TypeOfExist.Duration) {
            m_CurLifeTime += Time.fixedDeltaTime;

            if (m_CurLifeTime >= LifeTime && !m_IsOnRecycle) {

                m_IsOnRecycle = true;

                if (BaseSprite) {
                    BaseSprite.DOFade (0f, 1f).OnComplete (() => {
                        
                        // The piece may already have been despawned by another path during the
                        // fade.
                        if (GizmosPool.IsSpawned (transform)) {
                            GizmosPool.Despawn (transform);
                        }
                    });
                }
            }
        }

        // Jam detection folds this step's enter and exit counts into m_AttachedObsNum and times
        // how long it stays positive. Example: 2 enters and 1 exit in one step add 1; after
        // MaxJamWaitTime seconds of unbroken contact the piece is despawned.
        if (IfFromSpawn && AutoKilledWhenJam) {

            m_AttachedObsNum += m_enterObs - m_leftObs;

            if (!(m_AttachedObsNum > 0)) {

                m_JammdTime = 0f;
            }
            else {

                m_JammdTime += Time.fixedDeltaTime;

            }

            // Cleared so the next step counts only its own triggers.
            m_enterObs = 0;
            m_leftObs = 0;

            ////卡顿自动回收
            if (m_JammdTime >= MaxJamWaitTime) {
                GizmosPool.Despawn (transform);
            }
        }
    }

    public virtual void GizmosMovement () {

        if (CanMove) {

            if (CurGizmovementOption.MoveWithRotate) {
                // Only the sprite's transform spins, so the direction held in transform.up is
                // unaffected.
                BaseSprite.transform.Rotate (new Vector3 (0f, 0f, m_RotateSpd) * Time.fixedDeltaTime);
            }
            if (CurGizmovementOption.MoveWithGravity) {
                /// 有重力的下落反弹形式，它的下落反弹与物理引擎下落弹跳不同,是通过判断坐标进行的，反弹后会衰减一定比例的速度拥有次数上限，且坐标检测到达设定的高度后回收自己（前提不再反射）。
                if (!CanMove) {
                    return;
                }
                // Explicit integration: position uses this step's vertical speed before gravity
                // updates it.
                transform.position += m_CurrentOri.x * Vector3.right * Time.fixedDeltaTime + m_SpdOfG * Time.fixedDeltaTime * Vector3.up;

                m_SpdOfG += CurGizmovementOption.Gravity * Time.fixedDeltaTime;

                // At the floor, a piece on a layer-22 spot falls away; otherwise the first landing
                // bounces, and later landings end movement once the piece is falling.
                if (transform.position.y <= m_ExpectGroundHeight) {
                    if (m_IsOnCliff) {
                        OnFall ();
                        return;
                    }

                    if (m_BounceTimeOnGround == 0) {
                        Reflect (Vector3.up);
                        m_BounceTimeOnGround++;
                    }
                    else
                        HeightCheck ();
                }
            }
            else {

                // Speed is m_CurSpd scaled by 1 − DampCurve(elapsed/total). Example: m_CurSpd 4
                // with a curve value of 0.25 at half time moves 3 units per second.
                transform.position += m_CurrentOri * (m_CurSpd * (1f - CurGizmovementOption.DampCurve.Evaluate (m_PassedMoveTime / m_TargetMoveTime))) * Time.fixedDeltaTime;

                m_PassedMoveTime += Time.fixedDeltaTime;

                if (m_PassedMoveTime >= m_TargetMoveTime) {
                    // At the end of the move time the piece stops and switches to outside-driven
                    // movement.
                    ChangeMoveState ();
                    m_PassedMoveTime = 0f;
                }
            }

        }
        else if (CanMoveByOutside) {
            // After its own motion ends, OutsideForce is applied as a velocity.
            transform.position += OutsideForce * Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// Ends the piece's own motion. Inside a layer-21 trigger with WillChangeLayerByEndState it is
    /// despawned; otherwise it drops to sorting order -6. Either way control passes to
    /// CanMoveByOutside, and gravity pieces play a bounce sound.
    /// </summary>
    public virtual void ChangeMoveState () {

        if (WillChangeLayerByEndState && m_IsInVisualObs) {
            GizmosPool.Despawn (transform);
        }
        else {
            BaseSprite.sortingOrder = -6;
        }

        CanMove = false;

        CanMoveByOutside = true;

        if (CurGizmovementOption.MoveWithGravity) {
            PlayBounceSFX ();
        }
    }

    /// 横向被震动导致的额外移动
    public virtual IEnumerator AdditiMovement () {

        // Stops the piece's own motion first, then slides it along x in the sign of
        // m_CurrentOri.x.
        ChangeMoveState ();

        int index = m_CurrentOri.x > 0 ? 1 : -1;

        float startSpd = Random.Range (.5f, .5f) * index;

        float curSpd = startSpd;

        // Decelerates at 2 units/s² until the speed changes sign. Example: a start speed of 0.5
        // stops after about 0.25 s, having moved 0.0625 units.
        while (curSpd * startSpd > 0) {
            yield return null;
            transform.position += curSpd * Time.deltaTime * Vector3.right;

            curSpd -= 2f * index * Time.deltaTime;
        }

        // Clears the stored handle when the slide ends.
        m_ShellAdditiMovement = null;
    }

    /// <summary>
    /// Bounces gravity-mode motion off a surface normal. It rebuilds m_SpdOfG and the horizontal
    /// m_CurrentOri from the reflected direction with random loss, and lowers a shell's floor
    /// slightly.
    /// </summary>
    protected virtual void Reflect (Vector3 normal) {
        Vector3 oriOfBounce = new Vector3 (m_CurrentOri.x, m_SpdOfG, 0f);

        // An angle of about 90° or less means the piece is not moving into the surface, so it
        // stops instead of bouncing.
        if (Mathf.Abs (Vector2.Angle (normal, oriOfBounce)) - 90f < 0.001f) {

            ChangeMoveState ();
            return;
        }

        // Only the direction is kept; the speed comes from m_CurSpd, not from the current
        // velocity.
        Vector3 newOri = Vector3.Reflect (oriOfBounce, normal).normalized;

        /// 计算竖直方向反弹后速度.
        float randomTemp = m_IsShellType ? Random.Range (.3f, .5f) : Random.Range (0.1f, 0.5f);

        // Vertical rebound is the reflected direction's y times m_CurSpd, scaled by 0.3–0.5 for
        // shells or 0.1–0.5 otherwise. Example: y 0.8, m_CurSpd 5 and factor 0.5 give 2.
        m_SpdOfG = Vector3.Project (newOri * m_CurSpd, Vector3.up).y * randomTemp;

        ///针对掉落在类似于碎片的弹壳，应当增加弹跳幅度 
        if (m_IsShellType) {
            // A purely vertical normal means a floor. Shells get six times the rebound, halved if
            // it reaches m_CurSpd, then capped when v²/60 reaches m_ExpectVertMovementDis.
            // Example: with a budget of 1 and Gravity −30, any v of about 7.75 or more becomes
            // √60·0.8 ≈ 6.2.
            if (normal.x == 0f) {
                m_SpdOfG *= 6f;

                StartCoroutine (TestForCheckSpd ());

                if (m_SpdOfG >= m_CurSpd) {
                    m_SpdOfG /= 2f;
                }

                if (((m_SpdOfG * m_SpdOfG) / 2f) / 30f >= m_ExpectVertMovementDis) {
                    m_SpdOfG = Mathf.Sqrt (2f * Mathf.Abs (CurGizmovementOption.Gravity * m_ExpectVertMovementDis)) * 0.8f;
                }
            }
            else {
                // Each wall hit shrinks a shell's height budget by 20%.
                m_ExpectVertMovementDis *= 0.8f;
            }
        }

        //计算横向速度.
        float tempForXMove = m_IsShellType ? Random.Range (.3f, 1f) : Random.Range (0.6f, 1f);

        // Horizontal speed keeps its magnitude times 0.3–1 (shells) or 0.6–1 and takes the sign of
        // the reflected direction.
        m_CurrentOri = new Vector3 (Mathf.Abs (m_CurrentOri.x * tempForXMove) * ((newOri.x > 0) ? 1 : -1), 0f, 0);

        //反弹后接地高度也有细微变化，主要用于弹壳哪一类
        m_ExpectGroundHeight = m_IsShellType ? m_ExpectGroundHeight - .05f : m_ExpectGroundHeight;

        PlayBounceSFX ();
    }

    public IEnumerator TestForCheckSpd () {

        while (m_SpdOfG > 0) {
            yield return null;
        }
    }

    /// <summary>
    /// Ends movement only when the piece is no longer rising and is below the floor, so a piece
    /// that is still rising keeps going.
    /// </summary>
    public void HeightCheck () {

        if (m_SpdOfG > 0) {
            return;
        }

        if ((transform.position.y) < m_ExpectGroundHeight) {
            ChangeMoveState ();
        }
    }

    /// <summary>
    /// Handles contacts: layer 21 marks visual overlap, layer 11 feeds the jam counter, TerrainObs
    /// obstacles bounce or despawn spawned pieces, and layer 22 marks a fall spot. m_IgnoreCollider
    /// stays set from FlyToTheMoon until despawn, so a piece pushed by an explosion skips all of
    /// this.
    /// </summary>
    protected virtual void OnTriggerEnter (Collider other) {

        ///针对爆炸效果的情况
        if (m_IgnoreCollider) {
            return;
        }

        if (other.gameObject.layer == 21) {
            m_IsInVisualObs = true;
        }

        if (AutoKilledWhenJam) {
            if (other.gameObject.layer == 11) {

                m_enterObs++;
            }
        }

        // Each obstacle bounce uses up one of MaxBounceTime; without CanBounce, or once the limit
        // is reached, contact despawns the piece.
        if (IfFromSpawn && other.gameObject.layer == 11 && other.gameObject.CompareTag ("TerrainObs")) {

            if (CurGizmovementOption.CanBounce && m_BounceTimeOnObstacle < CurGizmovementOption.MaxBounceTime) {

                RaycastHit hitInfor;

                // ClosestPoint returns the piece's own position when it is already inside the
                // collider, so the ray starts 0.1 back along up to keep a nonzero direction toward
                // the surface.
                Vector3 attachedPos = other.ClosestPoint (transform.position);

                Vector3 startPos = transform.position - transform.up * .1f;

                Vector3 rayDirection = attachedPos - startPos;

                Debug.DrawRay (startPos, transform.up * 2f);
                ////为了精准检测重合情况下的碰撞点和方向，还是做了一定处理（主要还是为了碰撞反弹）
                if (Physics.Raycast (startPos, rayDirection, out hitInfor, 1f, CurGizmovementOption.BounceLayer)) {
                    Reflect (hitInfor.normal);
                    m_BounceTimeOnObstacle++;
                }
                else if (Physics.Raycast (transform.position - transform.up * .5f, transform.up, out hitInfor, 2f, CurGizmovementOption.BounceLayer)) {
                    Reflect (hitInfor.normal);
                    m_BounceTimeOnObstacle++;
                }
                else {
                    GizmosPool.Despawn (transform);
                    return;
                }
            }
            else {
                GizmosPool.Despawn (transform);
            }
        }

        ////落石点
        if (other.gameObject.layer == 22) {
            m_IsOnCliff = true;
        }
    }

    /// <summary>
    /// Undoes the enter flags and counts layer-11 exits for the jam check.
    /// </summary>
    protected virtual void OnTriggerExit (Collider other) {

        if (other.gameObject.layer == 21) {
            m_IsInVisualObs = false;
        }

        if (AutoKilledWhenJam) {
            if (other.gameObject.layer == 11) {

                m_leftObs++;
            }
        }

        if (other.gameObject.layer == 22) {
            m_IsOnCliff = false;
        }
    }

    /// <summary>
    /// Drops the piece off a layer-22 spot. Triggers and outside movement stop, the floor sinks 10
    /// units so the piece keeps falling, and it fades to clear over DelayRecycleTime.
    /// </summary>
    private void OnFall () {

        if (CurCollider) {
            CurCollider.enabled = false;
        }

        CanMoveByOutside = false;

        m_ExpectGroundHeight -= 10f;

        BaseSprite.DOColor (new Color (0, 0, 0, 0), DelayRecycleTime).OnComplete (() => {

            // Collider, scale, colour and the cliff flag are restored before despawning, so a
            // reused piece is visible and collidable again.
            if (IfFromSpawn) {
                CurCollider.enabled = true;
                transform.localScale = Vector3.one;
                BaseSprite.color = new Color (1, 1, 1, 1);
                m_IsOnCliff = false;
                GizmosPool.Despawn (transform);
            }
        });
    }

    ///
    /// 以下是解析爆炸影响的相关内容
    ///

    protected bool m_EffectByExplosion;

    protected WaitForSeconds m_PhyBreak;

    protected bool m_NeedChangeOriNextTurn;

    protected Vector3 m_OriNextTurn;

    protected bool m_IgnoreCollider;

    protected Coroutine m_FlyCoro;

    /// <summary>
    /// Starts an explosion push only if none is running; a second call during a flight just drops
    /// any queued reflection. oriVec should be unit length, because each step moves curVec times
    /// the step distance.
    /// </summary>
    public void FlyToTheMoon (Vector3 oriVec, float force) {

        m_EffectByExplosion = true;

        m_NeedChangeOriNextTurn = false;

        if (m_FlyCoro == null) {
            m_IgnoreCollider = true;

            m_FlyCoro = StartCoroutine (ExplosionFly (oriVec, force));

            m_PhyBreak = new WaitForSeconds (Time.fixedDeltaTime);
        }
    }

    protected IEnumerator ExplosionFly (Vector3 oriVec, float force) {

        Vector3 curVec = oriVec;

        float passedTime = 0f;

        while (force >= 1.5f) {

            // Step length is force·fixedDeltaTime; on a hit it is cut to the hit distance, and the
            // reflected direction takes over from the next step.
            float maxDis = force * Time.fixedDeltaTime;

            if (m_NeedChangeOriNextTurn) {
                curVec = m_OriNextTurn;

                m_NeedChangeOriNextTurn = false;
            }

            RaycastHit hitInfor;

            m_NeedChangeOriNextTurn = Physics.Raycast (transform.position, curVec, out hitInfor, maxDis, 2099200);

            if (m_NeedChangeOriNextTurn) {
                m_OriNextTurn = Vector3.Reflect (curVec, hitInfor.normal);

                maxDis = Vector3.Distance (transform.position, hitInfor.point);
            }

            transform.position += curVec * maxDis;

            // Force decays by force²·dt. Example: force 10 with dt 0.02 becomes 8, then about
            // 6.72; the flight ends once force drops below 1.5.
            force -= force * force * Time.fixedDeltaTime;

            passedTime += Time.fixedDeltaTime;

            /////条件判定过场，统一降低判定间隔
            yield return m_PhyBreak;
        }

        // Cleared so a later explosion can start a new flight.
        m_FlyCoro = null;
    }

    ////声音相关

    protected void PlayOnSpawnOnceSFX () {

        if (OnSpawnOnceSFXPre) {
            AudioManager.PlaySoundEffect (OnSpawnOnceSFXPre, transform.position);
        }
    }

    protected void PlayLifeLoopSFX () {

        // The handle is kept so OnDespawned can stop this loop.
        if (LifeLoopSFXPre) {
            LifeLoopSFX = AudioManager.PlaySoundEffect (LifeLoopSFXPre, transform.position);
        }
    }

    protected void StopLifeLoopSFX () {

        if (LifeLoopSFX) {
            LifeLoopSFX.StopAndDespawnSFX ();
            LifeLoopSFX = null;
        }
    }

    protected void PlayBounceSFX () {

        // The int overload of Random.Range excludes its max, so any list entry can be picked.
        if (BounceSFXPreList.Count > 0) {
            AudioManager.PlaySoundEffect (BounceSFXPreList[Random.Range (0, BounceSFXPreList.Count)], transform.position);
        }
    }
}
