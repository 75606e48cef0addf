/*
 * A pooled laser beam projectile finds where it stops by casting three parallel rays: one from its
 * start point and one offset by RayWidth to each side along transform.up. The beam stops at the
 * nearest terrain obstacle or bunker, at the first living target, or at its full length. SetRay
 * stores that result in CurrentImpactInfor, then resizes the BoxCollider, the sprites and the end
 * effects to match, and reports whether the beam should bounce. A head ray keeps an ordered chain
 * of derived bounce rays; each SetTowardVec re-aims every link from the previous link's end point
 * and reflected direction, then grows or trims the chain. Damage comes through trigger contacts on
 * the box collider, and a timer coroutine toggles that collider and drops targets not hit during
 * the last interval. Recycling a derived ray unregisters it from its head.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Projectile
{
    /// <summary>
    /// 激光弹道专属数据
    /// </summary>
    public class LaserRayPro : BasicProjectile
    {
        // 插值模拟粗细

        [HideInInspector]
        public float RayWidth;       // 枪口粗细

        /// <summary>
        /// Instance spawned in OnSpawned from HitObsEffectPre; every SetRay moves it to the beam
        /// end, and OnDespawned hides it if the pool still has it spawned.
        /// </summary>
        protected EffectAnimObj m_RayEndImpactEffect;    // 激光末端打击特效 预制体

        [Header("专有参数")]
        [Tooltip("射线最大长度")]
        public float RayMaxDistance;     // 枪管长度

        /// <summary>
        /// Interval in seconds used by ContinueDmgTimer: the collider stays enabled while the timer
        /// is below this value, then stale targets are dropped.
        /// </summary>
        protected float m_ContinueDmgBreak;  // 伤害的惰性系数 即 射线收到多频率的伤害
        /// <summary>
        /// Handle of the running damage coroutine; OnDespawned stops it and sets it back to null.
        /// </summary>
        protected Coroutine m_OnlineDmgTimer;        // 受持续伤害的时间控制器

        /// <summary>
        /// 弹道结构体 储存激光单次检测的状态
        /// </summary>
        public struct ImpactInfor
        {
            /// <summary>
            /// Set true only when the segment ends on a terrain obstacle with no blocking target.
            /// SetRay returns this value, and the chain grows only while it holds.
            /// </summary>
            public bool ContinueBouncy;       // 是否需要制造阅读绑点
            public Vector3 EndPosition;
            /// <summary>
            /// Inside SetRay this first holds the hit surface normal, then is overwritten with the
            /// reflected direction when the beam bounces.
            /// </summary>
            public Vector3 NextJumpOrient;      // 弹跳后续的弹道向量
            public Transform IgnoredObj;  // 如果有地形障碍物则忽视落点是角色 | 角色离地形平面比较近的形况
            /// <summary>
            /// World position of the obstacle that ended this segment; the next segment passes it
            /// back into SetRay so the same obstacle is not hit again at the start point.
            /// </summary>
            public Vector3 LastImpactCenter;
        }

        /// <summary>
        /// SetRay resizes it to span from the start point to the end point; ContinueDmgTimer and
        /// ToggleProCollision switch it on and off.
        /// </summary>
        public BoxCollider CurBoxCollider;
        [HideInInspector]
        public ImpactInfor CurrentImpactInfor;

        [Tooltip("用于光效叠加")]
        public SpriteRenderer BlenderSprite;    // 光效 叠加
        [Tooltip("激光末端烟尘特效")]
        public GameObject RayEndSomkeEffect;    // 末端的烟尘特效
        protected EffectAnimObj m_SpawnedSmokeEffect;    // 激光末端打击特效 对象池
        /// <summary>
        /// SetRay reloads this from MySpriteRenderer.sortingOrder on every call; both end effects
        /// draw at this value plus 10.
        /// </summary>
        protected int m_BaseSortorder;   // 采用主图的SortOrder

        /// <summary>
        /// Only a head ray keeps DerivedBounceRayList and rebuilds the chain in SetTowardVec;
        /// OnRecycle clears this flag.
        /// </summary>
        [HideInInspector]
        public bool IsHeadRay;
        /// <summary>
        /// Set only through GetMyDerivedBounceRay; OnRecycle uses it to take this ray out of the
        /// head's chain.
        /// </summary>
        protected LaserRayPro MyHeadLaserRay;    // 若是延伸弹道 则会有对应的头部弹道
        [HideInInspector]
        public List<BasicAvatar> TargetList = new List<BasicAvatar>();  // 因为玩家只有一个 代表次数的就是容量
        [HideInInspector]
        public Dictionary<BasicAvatar, EffectAnimObj> TargetEffectDict = new Dictionary<BasicAvatar, EffectAnimObj>();   // 记录激活的Effect特效
        [HideInInspector]
        public List<BasicProjectile> ImpactedProList = new List<BasicProjectile>();   // 射线弹道原本无法穿透项目职责 只能依赖伤害控制器实现
        /// <summary>
        /// Half extents of the tiny CheckBox at the beam origin, which catches a target the origin
        /// already sits inside. A raycast that starts inside a collider does not report it.
        /// </summary>
        protected Vector3 m_CheckBoxHalfSize = new Vector3(0.01f, 0.01f, 0.01f);  // 为了在发射时检测正确 在ray弹道内部使用checkBox 寻找碰撞体

        [HideInInspector]
        public List<LaserRayPro> DerivedBounceRayList = new List<LaserRayPro>();    // 只有头部Ray才会进修应的
        /// <summary>
        /// A breakable object that OnTriggerEnter never damages.
        /// </summary>
        public IBreakableObj IgnoreBunker;

        /// <summary>
        /// Targets hit during the current damage interval; ContinueDmgTimer keeps only the
        /// TargetList entries that also appear here, then clears it.
        /// </summary>
        protected List<BasicAvatar> TargetHitThisBreak = new List<BasicAvatar>();

        /// <summary>
        /// Marks the beam as a laser before calling the base, then makes it non-tracking and
        /// non-retargetable. Spawns one end impact effect and one smoke effect from the shared
        /// effect pool for this spawn and resets the per-interval hit list.
        /// </summary>
        protected override void OnSpawned(SpawnPool pool)
        {
            this.IsLaserRayPro = true;
            base.OnSpawned(pool);

            this.CanBeChangedTrack = false;
            this.CanTrack = false;

            this.ProSpawnState = StateOfProSpawn.Spawned;
            this.ProjectileType = TypeOfProjectile.MeleeRange;  // 粘附在角色身体上近战打击
            m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;

            StartCoroutine(this.ShowSprite());

            if (this.HitObsEffectPre)
            {
                // The impact effect is parented under the effect pool's transform, so it does not
                // move with the ray; SetRay sets its world position directly.
                this.m_RayEndImpactEffect = m_EffectPool.Spawn(this.HitObsEffectPre).GetComponent<EffectAnimObj>();
                this.m_RayEndImpactEffect.transform.SetParent(m_EffectPool.transform);
            }

            if (this.RayEndSomkeEffect)
            {
                this.m_SpawnedSmokeEffect = m_EffectPool.Spawn(this.RayEndSomkeEffect).GetComponent<EffectAnimObj>();
            }

            // When the sprite carries an animation event component, this projectile is handed to
            // it so those events can reach the beam.
            ProjectileAnimEvent pae = this.MySprite.GetComponent<ProjectileAnimEvent>();
            if (pae)
            {
                pae.AssignProjectile(this);
            }
            TargetHitThisBreak.Clear();
        }

        protected override void OnDespawned()
        {
            // Stops the damage timer first, then hides the end effects and every per-target
            // effect, and clears both target collections before the base despawn runs.
            this.TriggerOnDespawnRR();

            this.StopCoroutine(this.ShowSprite());

            if (m_OnlineDmgTimer != null)
            {
                this.StopCoroutine(m_OnlineDmgTimer);
                m_OnlineDmgTimer = null;
            }

            // The IsSpawned check only hides an effect that the pool still counts as spawned.
            if (null != this.m_RayEndImpactEffect && this.m_EffectPool.IsSpawned(m_RayEndImpactEffect.transform))
            {
                this.m_RayEndImpactEffect.DisappearSelf();
            }

            if (null != this.m_SpawnedSmokeEffect && this.m_EffectPool.IsSpawned(m_SpawnedSmokeEffect.transform))
            {
                this.m_SpawnedSmokeEffect.DisappearSelf();
            }

            // Null entries are skipped, so only live per-target effects are told to disappear
            // before the dictionary is cleared.
            foreach (EffectAnimObj eao in this.TargetEffectDict.Values)
            {
                if (eao != null)
                {
                    eao.DisappearSelf();
                }
            }
            this.TargetEffectDict.Clear();
            this.TargetList.Clear();

            base.OnDespawned();
        }

        /// <summary>
        /// 若Projectile发射范围是浮动的 则会造成突发攻击  配合武器系统中 当远程武器换弹时近程武器的队形系数会变化
        /// </summary>
        /// <param name="newSortorder"></param>
        public void UpdateBaseSortorder(int newSortorder) { this.m_BaseSortorder = newSortorder; }

        /// <summary>
        /// ContinueDmgTimer compares against this value every frame, so a change takes effect in
        /// the middle of a running interval.
        /// </summary>
        public virtual void UpdateDmgBreak(float newDmgBreak) { this.m_ContinueDmgBreak = newDmgBreak; }

        /// <summary>
        /// 在激光刚出现时 会出现0.02秒的ray长度突然被拉长的情况（在传值为0时 ） 此协程作用在于在ray效果播放之前 跳过这个情况
        /// </summary>
        /// <returns></returns>
        protected IEnumerator ShowSprite()
        {
            // Waits for a span equal to the current frame's deltaTime, then ends.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        public void AssignAsHeadRay()
        {
            // Must be called before GetMyDerivedBounceRay, which ignores calls on a ray that is
            // not a head.
            this.IsHeadRay = true;
        }

        /// <summary>
        /// 在每次反弹和其它地形产生接触都会自动创建新的Ray并添加的HeadRay的反弹列表 Head Ray会用此列表信息实现联动
        /// </summary>
        /// <param name="ray"></param>
        public void GetMyDerivedBounceRay(LaserRayPro ray)
        {
            // Only a head ray collects derived rays; on any other ray the call is a no-op.
            if (!this.IsHeadRay)
            {
                return;
            }

            // Adding the same ray twice is ignored, so each link appears once and its back link is
            // set once.
            if (!this.DerivedBounceRayList.Contains(ray))
            {
                this.DerivedBounceRayList.Add(ray);
                ray.GetMyHeadLaserRay(this);
            }
        }

        /// <summary>
        /// 被链接Ray获取HeadRay的接口
        /// </summary>
        /// <param name="ray"></param>
        protected void GetMyHeadLaserRay(LaserRayPro ray)
        {
            // The back link is set only from a non-head ray to a head ray; any other pairing
            // leaves MyHeadLaserRay unchanged.
            if (this.IsHeadRay)
            {
                return;
            }

            if (!ray.IsHeadRay)
            {
                return;
            }

            this.MyHeadLaserRay = ray;
        }

        protected override void FixedUpdate()
        {
            // 激光弹道不使用transform方法固定 如果使用transform 固定会导入子弹方向修改时 扫面位置只会跟随face的新方向
            // 而sprite在update曾的几礼之内不随之改表，对于全局而已 招成 激光弹道与急速的贴图、
            // 而rigidbody方法则可以在sprite还没顺利同步的情况下 
            this.SyncTransformWithATransOnFixUpdate();
        }
        public override void SetTowardVec(Vector3 assignVec)
        {
            // Applies the base direction change, then recasts this segment; when ProSpawnState is
            // the enum's zero value it returns before any casting.
            base.SetTowardVec(assignVec);
            // 朝向角内运行
            if (this.ProSpawnState == 0)
            {
                return;
            }

            // A head ray passes (-10000,-10000) as the previous impact centre, so the pass-by test
            // in SetRay, which needs more than 2 units on one axis, holds for every obstacle that
            // is not near that point.
            SetRay(transform.position, assignVec, this.IsHeadRay ? new Vector3(-10000, -10000) : this.CurrentImpactInfor.LastImpactCenter);

            // 修改朝向后，相连的弹道并不会随着改变而改变 将来可能要修改Ray的朝向 使之随着head实现联动 可以在余姚实现改变弹力的武器
            if (this.IsHeadRay)
            {
                LaserRayPro wrapRay = this;
                // Links are recast in chain order, because each link starts from its predecessor's
                // freshly computed CurrentImpactInfor. For example, with chain [A,B], A starts
                // from the head's end point, then B starts from A's updated end point.
                for (int i = 0; i < this.DerivedBounceRayList.Count; i++)
                {
                    // 头部ray并未被保存
                    if (i >= 1)
                    {
                        wrapRay = this.DerivedBounceRayList[i - 1];
                    }
                    LaserRayPro curRay = this.DerivedBounceRayList[i];
                    curRay.SetRay(wrapRay.CurrentImpactInfor.EndPosition,
                        wrapRay.CurrentImpactInfor.NextJumpOrient, 
                        wrapRay.CurrentImpactInfor.LastImpactCenter);
                }
                // After every existing link has been recast, the chain is grown while its last
                // link still bounces and trimmed after the first link that stops.
                this.CheckMyBounceRayOnTransChanged();
            }
        }

        /// <summary>
        /// 当扫描结束动作执行时 会依次检测Headray附带的弹道列表 如果末端为碰撞项目 则会创建新的ray结尾处 如果多个弹道时如一码事 如果已经存再足够的ray弹道 则无需创建
        /// </summary>
        /// <returns></returns>
        protected void CheckMyBounceRayOnTransChanged()
        {
            // Bouncing needs CanBounce or BouncePermitByOutside; without either, the chain is
            // neither grown nor trimmed here.
            if (!this.CanBounce && !BouncePermitByOutside)
            {
                // 未激活生成弹道列表的能力 常规情况
                return;
            }
            if (!this.IsHeadRay || (!this.CanBounce && !this.BouncePermitByOutside))
            {
                return;
            }

            // 是否启动反弹
            bool ifBounce = false;

            // Only a Weapon owner with a launch act enables bouncing; a PAbAct owner leaves
            // ifBounce false, so the method returns before touching the chain.
            switch (this.OwnerType)
            {
                case TypeOfOwner.Weapon:
                    {
                        if (this.RelaWLaunchAct)
                        {
                            ifBounce = true;
                        }
                    }
                    break;
                case TypeOfOwner.PAbAct:
                    break;
            }

            if (!ifBounce)
            {
                return;
            }

            // ifBounce 为true时 使用的是特指的RelaWeaponLaunchAct 其它方法执行有风险

            // 找到已有反弹弹道列表的末尾Ray 若末端弹道无碰撞物体 则不链接下一波弹道 
            LaserRayPro beginRay = this;  // 始于本身
            // Growth continues from the last existing link, or from the head itself when the chain
            // is empty.
            if (this.DerivedBounceRayList.Count >= 1)
            {
                beginRay = this.DerivedBounceRayList[this.DerivedBounceRayList.Count - 1];    // 从列表末尾继续
            }

            // 计算反弹弹道个数
            if (beginRay.CurrentImpactInfor.ContinueBouncy &&
                this.DerivedBounceRayList.Count < this.CurMaxBounceTimes)
            {
                bool LoopBounce = false;
                int breakBounceCheckOut = 0;   // 多次生成ray时防止死锁 
                // Remaining budget; for example, CurMaxBounceTimes 3 with one existing link allows
                // at most 2 new links in this call.
                int curMaxBounceTime = this.CurMaxBounceTimes - this.DerivedBounceRayList.Count;

                LoopBounce = beginRay.CurrentImpactInfor.ContinueBouncy;

                GameObject proPreObj = null;
                switch (this.OwnerType)
                {
                    case TypeOfOwner.Weapon:
                        {
                            proPreObj = this.RelaWLaunchAct.TheProPre;
                        }
                        break;
                    case TypeOfOwner.PAbAct:
                        break;
                }
                // The launch act's TheProPre is used when it is set; otherwise this ray's own game
                // object serves as the prefab.
                if (proPreObj == null)  // 如果武器提供的预制体非空使用武器提供的 主要用于反射 由反射射命令创建的激光结束端会通过弹道自动结束完整的生命周期
                {
                    proPreObj = this.gameObject;
                }
                // Each pass spawns one link, registers it with the launch act and the head, copies
                // the head's length, width and sprite height, and casts it from the previous
                // link's end. SetRay's result decides whether another pass runs.
                while (LoopBounce && breakBounceCheckOut < curMaxBounceTime)
                {
                    breakBounceCheckOut++;

                    // 链接的射线策略分为两种 有武器链接的会放在武器的额外列表中 递归列表会保存在对应引用激活武器的ray弹道中
                    // 如果没有激正武器引用则保存在自身的弹道列表中

                    LaserRayPro nextRay = this.m_MySpawnPool.Spawn(proPreObj).GetComponent<LaserRayPro>();
                    switch (this.OwnerType)
                    {
                        case TypeOfOwner.Weapon:
                            {
                                nextRay.InitDataByWeapon(this.RelativeWeapon, this.RelaWLaunchAct);
                                // The link goes into the launch act's extra spawned list, and the
                                // trim step below removes it from that list again.
                                this.RelaWLaunchAct.AddExtraSpawnedProByOutside(nextRay);
                            }
                            break;
                        case TypeOfOwner.PAbAct:
                            break;
                    }

                    // Registering with the head also sets the link's back link, which OnRecycle
                    // later uses to unregister it.
                    this.GetMyDerivedBounceRay(nextRay);  // 激光弹道创建 每个都要添加至HeadRay 使之反射线能够形成联动
                    if (this.CanThrough)
                    {
                        nextRay.CanThrough = true;
                    }
                    // The final argument of 1 resets the link's local Y scale.
                    nextRay.SetRaySizeProperty(this.RayMaxDistance, this.RayWidth, this.MySpriteRenderer.size.y, 1);
                    LoopBounce = nextRay.SetRay(beginRay.CurrentImpactInfor.EndPosition, beginRay.CurrentImpactInfor.NextJumpOrient, beginRay.CurrentImpactInfor.LastImpactCenter);

                    beginRay = nextRay;
                }
            }

            // Trimming: if the head itself does not bounce, every link is removed. Otherwise the
            // first non-bouncing link among all but the last is found, and only the links after it
            // are removed. Example: four links where [0] bounces and [1] does not gives
            // wrapRayIndex 1 and breakLoopIndex 2, so links 2 and 3 are removed. If none breaks,
            // breakLoopIndex stays at Count and nothing is removed.
            if (this.DerivedBounceRayList.Count > 0)
            {
                // 检查出需要额外销毁的弹道
                int wrapRayIndex = this.DerivedBounceRayList.Count;   // 1节弹道也会添加一个ray列表 如果武器死刑 没有障碍物 则移除从1开始 其后的所有弹道
                int breakLoopIndex = this.DerivedBounceRayList.Count;   // 每节ray的长度是设定的 不一定全剧正碰到障碍物 只有此ray碰到障碍物才能继续链接 否则破环所有后续的ray弹道
                if (!this.CurrentImpactInfor.ContinueBouncy) // 如果自己的
                {
                    breakLoopIndex = 0;
                }
                else
                {
                    // The last link is not checked, because nothing follows it whether or not it
                    // bounces.
                    for (int loopListIndex = 0; loopListIndex < this.DerivedBounceRayList.Count - 1; loopListIndex++)  // 不用检查列表最后一项
                    {
                        if (!this.DerivedBounceRayList[loopListIndex].CurrentImpactInfor.ContinueBouncy)
                        {
                            wrapRayIndex = loopListIndex;
                            break;
                        }
                    }
                    if (wrapRayIndex + 1 < this.DerivedBounceRayList.Count)
                    {
                        breakLoopIndex = wrapRayIndex + 1;
                    }
                }

                // The doomed links are copied out first, because ending a link and taking it out
                // of the launch act are done before the chain list itself is shortened.
                List<LaserRayPro> needDesActiveRayList = new List<LaserRayPro>();
                for (int loopRemoveIndex = breakLoopIndex; loopRemoveIndex < this.DerivedBounceRayList.Count; loopRemoveIndex++)        // 如果其前列表指定索引是弹跳弹跳射线 则在移除列表前销毁 【移除前的检查是必要的】
                {
                    needDesActiveRayList.Add(this.DerivedBounceRayList[loopRemoveIndex]);
                }

                for (int killRayLoop = 0; killRayLoop < needDesActiveRayList.Count; killRayLoop++)
                {
                    needDesActiveRayList[killRayLoop].EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                    switch (this.OwnerType)
                    {
                        case TypeOfOwner.Weapon:
                            {
                                this.RelaWLaunchAct.RemoveSpawnedProByOutside(needDesActiveRayList[killRayLoop]);
                            }
                            break;
                        case TypeOfOwner.PAbAct:
                            break;
                    }
                }

                // Removal walks down from the end to breakLoopIndex, so the indices still to be
                // removed are not shifted by earlier removals.
                for (int removeIndex = this.DerivedBounceRayList.Count - 1; removeIndex >= breakLoopIndex; removeIndex--)        // 如果其前列表指定索引是弹跳弹跳射线 则在移除列表前销毁 【移除前的检查是必要的】
                {
                    this.DerivedBounceRayList.RemoveAt(removeIndex);
                }
            }
        }

        public void SetRaySizeProperty(float maxDis, float rayWidth, float rayImageWidth, float xScale) 
        {
            // Length and width take effect on the next SetRay; rayImageWidth becomes the sprite
            // height, and xScale is written to the local Y scale.
            this.RayMaxDistance = maxDis;
            this.RayWidth = rayWidth;

            this.transform.localScale = new Vector3(this.transform.localScale.x, xScale, this.transform.localScale.z);
            this.MySpriteRenderer.size = new Vector2(this.MySpriteRenderer.size.x, rayImageWidth);
            if (this.BlenderSprite)
            {
                // The blend sprite copies the main sprite's size so the two layers stay aligned.
                this.BlenderSprite.size = this.MySpriteRenderer.size;
            }
        }

        /// <summary>
        /// 设置射线
        /// </summary>
        /// <param name="rayStartPositon">起始位置</param>
        /// <param name="rayOrient">发射方向 单位向量</param>
        /// <returns></returns>
        public bool SetRay(Vector3 rayStartPositon, Vector3 rayOrient, Vector3 LastImpactCenter)
        {
            // endPos starts at zero and is filled by whichever stop case applies; ifCheck records
            // whether a terrain or bunker stop point was found.
            Vector3 endPos = new Vector3();
            bool ifCheck = false;

            List<IBreakableObj> colliderObsList = new List<IBreakableObj>();
            List<GameObject> colliderObsObj = new List<GameObject>();     // 贴花障碍物attach在volga上，使用barkmodel可以实现
            List<BreakAbleGizmos> raycastGizmosList = new List<BreakAbleGizmos>();
            List<BasicAvatar> colliderCharList = new List<BasicAvatar>();

            // The sort order is refreshed from the sprite on each call, and the blend sprite is
            // drawn one above it.
            this.m_BaseSortorder = this.MySpriteRenderer.sortingOrder;
            if (this.BlenderSprite) { this.BlenderSprite.sortingOrder = this.m_BaseSortorder + 1; }

            // The position and facing are set before the side ray origins are built, because those
            // origins and the raycast direction read transform.up and transform.right; z is
            // flattened to 0.
            transform.position = new Vector3(rayStartPositon.x, rayStartPositon.y, 0);
            transform.right = new Vector3(rayOrient.x, rayOrient.y, 0);

            {
                /// 扫描结束位置
                /// 
                // 创建一个检查列表 每个检查存储了所有可能产生交接的结果 然后计算出物体的所有可接触点 根据接触点的距离判断能够与自身产生接触的最先碰撞的射线
                // Physics.CheckBox 这个方法可以检测BoxCollider.size 尺寸的 包围盒为检查区域的碰撞与否

                Vector3[] rayPosList = new Vector3[] { rayStartPositon,
                    rayStartPositon + this.RayWidth * this.transform.up,
                    rayStartPositon - this.RayWidth * this.transform.up};
                // Editor-only debug lines, 100 units long, for the three ray origins.
                Debug.DrawRay(rayStartPositon, rayOrient * 100f);
                Debug.DrawRay(rayStartPositon + this.RayWidth * this.transform.up, rayOrient * 100f);
                Debug.DrawRay(rayStartPositon - this.RayWidth * this.transform.up, rayOrient * 100f);

                RaycastHit[][] raycastHits = new RaycastHit[3][];
                // Each of the three rays gets all hits within RayMaxDistance on RayDetectLayer,
                // sorted nearest first; later loops rely on this order to take the first
                // qualifying hit.
                for (int i = 0; i < 3; i++)
                {
                    raycastHits[i] = Physics.RaycastAll(rayPosList[i], transform.right,
                        RayMaxDistance, RayDetectLayer).OrderBy(h => h.distance).ToArray();
                }

                List<RaycastHit> raycastHitList = new List<RaycastHit>();
                List<int> raycastHitListIndex = new List<int>();   // 对应不同的射线参照 不同的射线参照所作用的位置不同 射出的弹道效果会有不同列表
                // Each of these holds a (ray index, hit index) pair into raycastHits, and (-1,-1)
                // means nothing was found.
                Vector2Int collisionCharIndex = new Vector2Int(-1, -1);
                Vector2Int collisionObsIndex = new Vector2Int(-1, -1);
                Vector2Int collisionPassObsIndex = new Vector2Int(-1, -1);
                bool playerCollider = false;
                int colliderLayer = 0;
                // 射线前方障碍物检测
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < raycastHits[i].Length; j++)
                    {
                        {
                            // A hit counts as a target when its layer's bit is contained in
                            // TargetLayer.
                            colliderLayer = 1 << raycastHits[i][j].collider.gameObject.layer;
                            if ((colliderLayer & this.TargetLayer) == colliderLayer)
                            {
                                // 已添加了字更具 如果弹道对作用对象硬直无效 则ray弹道应该相应的选取对第一个有效角色容器的弹道
                                // 而不是对碰到地下及其尖角角色才能休息的弹道
                                BasicAvatar ba = raycastHits[i][j].collider.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                                // The Count == 0 condition keeps at most one character: the first
                                // living, non-ignored one in scan order. Rays are scanned centre
                                // first, then +up, then -up, so a centre hit wins over any side
                                // hit.
                                if (!colliderCharList.Contains(ba) && this.IgnoredAva != ba && ba.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive &&
                                    colliderCharList.Count == 0)
                                {
                                    collisionCharIndex = new Vector2Int(i, j);
                                    colliderCharList.Add(ba);
                                }
                            }
                            else if (raycastHits[i][j].collider.gameObject.layer == (int)LayerDefine.TerrainObs)
                            {
                                // A Bunker-tagged collider on the terrain layer is a breakable
                                // obstacle; as with characters, only the first one found is kept.
                                playerCollider = raycastHits[i][j].collider.gameObject.CompareTag("Bunker");
                                if (playerCollider)
                                {
                                    IBreakableObj bunker = raycastHits[i][j].collider.gameObject.GetComponent<IBreakableObj>();
                                    if (bunker != null)
                                    {
                                        if (!colliderObsList.Contains(bunker) && colliderObsList.Count == 0)
                                        {
                                            collisionObsIndex = new Vector2Int(i, j);
                                            colliderObsList.Add(bunker);
                                            colliderObsObj.Add(raycastHits[i][j].collider.gameObject);
                                        }
                                    }
                                }
                                else if (raycastHits[i][j].collider.gameObject.CompareTag("TerrainObs") || playerCollider)
                                {
                                    // playerCollider 条件会使得projectile穿过bunker 界面打在非障碍物遮挡位置
                                    // 到达此条件处 由obstacleHits通过链接的方式还没有检测出的障碍物

                                    float xDistVal = Mathf.Abs(raycastHits[i][j].collider.transform.position.x - LastImpactCenter.x),
                                        yDistVal = Mathf.Abs(raycastHits[i][j].collider.transform.position.y - LastImpactCenter.y);
                                    // An obstacle counts when it differs from the previous impact
                                    // centre by more than 0.01 on both axes, or by more than 2 on
                                    // either axis. With a previous centre of (5,3), an obstacle at
                                    // (5,3) or (5,4) is skipped, while one at (5,6) counts.
                                    bool obsPasbyJudge = (xDistVal > 0.01f && yDistVal > 0.01f) || (xDistVal > 2 || yDistVal > 2);

                                    // 因为目前扫描范围是扇形形似 因此每次得到的命中障碍物中 障碍物列表是按距离作为主键排序的
                                    // 由于后续反弹值的计算范围是自身距离较近的障碍物 因此 无须遍历所有命中  找到第一个自己的就可以
                                    if (obsPasbyJudge)
                                    {
                                        raycastHitList.Add(raycastHits[i][j]);
                                        raycastHitListIndex.Add(i);
                                        // Each ray contributes at most one terrain hit, and this
                                        // break also stops scanning that ray's farther hits,
                                        // including characters behind the wall.
                                        break;
                                    }
                                }
                            }
                            else if (raycastHits[i][j].collider.gameObject.layer == (int)LayerDefine.EntityAvaDetec)
                            {
                                // Hits on the entity detection layer that carry BreakAbleGizmos
                                // are collected into raycastGizmosList.
                                BreakAbleGizmos bag = raycastHits[i][j].collider.transform.GetComponent<BreakAbleGizmos>();
                                if (bag)
                                {
                                    raycastGizmosList.Add(bag);
                                }
                            }
                        }
                    }// endfor ent in ray membre
                }// endfor ray membre

                // 更新ComputeImpactInfor的起点 时间片段越临近 判断的命中对象越能按自身的第一个命中对象计算

                // 一下方法要过滤掉为自身发射的弹道
                float farestBounceDist = Vector3.Distance(rayStartPositon, endPos);
                // Both distances default to the full length, so any real hit is nearer.
                float nearestDist = this.RayMaxDistance;
                float anotherDist = this.RayMaxDistance;
                int nearestRayRealIndex = -1;
                int nearestRayListIndex = -1;

                // The first terrain candidate seeds the nearest hit, with its distance measured
                // from the centre origin.
                if (raycastHitList.Count != 0)
                {
                    nearestRayRealIndex = raycastHitListIndex[0];
                    nearestRayListIndex = 0;
                    nearestDist = Vector3.Distance(raycastHitList[0].point, rayPosList[0]);   // 只判断射线而不是平行墙的随便什么点
                    anotherDist = Vector3.Distance(raycastHitList[0].point, rayPosList[0]);   // 只判断射线而不是平行墙的随便什么点
                }

                // A bunker nearer than the first terrain candidate replaces the candidates with
                // every hit on that bunker, taken from the ray where it was first found through
                // the last ray.
                if (colliderObsList.Count != 0)
                {
                    float tempDist = 0;

                    tempDist = Vector3.Distance(rayPosList[0], raycastHits[collisionObsIndex.x][collisionObsIndex.y].point);

                    // 修复 贴花层在宝冢前方的话 链接的命中障碍物会自动过滤掉宝塚的配合 导致为宝箱的碰撞障碍物被过滤掉的问题
                    if (tempDist < anotherDist)
                    {
                        raycastHitList.Clear();
                        raycastHitListIndex.Clear();
                        for (int chooseIndex = collisionObsIndex.x; chooseIndex < 3; chooseIndex++)
                        {
                            for (int j = 0; j < raycastHits[chooseIndex].Length; j++)
                            {
                                if (raycastHits[chooseIndex][j].collider.gameObject == colliderObsObj[0])
                                {
                                    raycastHitList.Add(raycastHits[chooseIndex][j]);
                                    raycastHitListIndex.Add(chooseIndex);
                                    nearestRayRealIndex = 0;
                                    nearestRayListIndex = 0;
                                }
                            }
                        }

                        if (raycastHitList.Count != 0)
                        {
                            nearestRayRealIndex = raycastHitListIndex[0];
                            nearestRayListIndex = 0;
                        }
                    }
                }

                // The remaining candidates are compared, and the smallest distance below
                // nearestDist becomes the chosen hit.
                for (int i = 1; i < raycastHitList.Count; i++)
                {
                    float tempDist = Vector3.Distance(raycastHitList[i].point, rayPosList[i]);

                    if (tempDist < nearestDist)
                    {
                        nearestRayRealIndex = raycastHitListIndex[i];
                        nearestRayListIndex = i;
                        nearestDist = tempDist;
                    }
                }

                Vector3 relativePerpPos = Vector3.zero;
                // A hit from a side ray is shifted back by RayWidth toward the centre line. For
                // example, with RayWidth 0.2, a hit at p on the +up ray ends at p - 0.2·up,
                // straight ahead of the centre.
                if (nearestRayRealIndex == 1)   // 十字交叉检查中 左侧射线命中情况
                {
                    relativePerpPos = -this.RayWidth * this.transform.up;
                }
                else if (nearestRayRealIndex == 2)
                {
                    relativePerpPos = this.RayWidth * this.transform.up;
                }

                // These two checks only log when an index is out of range; they do not change the
                // flow.
                if (rayPosList.Length <= nearestRayRealIndex)
                {
                    Debug.LogError("out bounary with nearestRayRealIndex : " + nearestRayRealIndex);
                }
                if (raycastHitList.Count <= nearestRayListIndex)
                {
                    Debug.Log($"out boundary with listIndex : {nearestRayListIndex}  |  boundary limit : {raycastHitList.Count}");
                }

                // When an obstacle was chosen, its normal, point and centre are recorded and
                // ifCheck is set; the direction is reflected later, only if the obstacle is really
                // the stop.
                if (nearestRayListIndex != -1)
                {
                    farestBounceDist = Vector3.Distance(
                        rayPosList[nearestRayRealIndex],
                        raycastHitList[nearestRayListIndex].point);

                    this.CurrentImpactInfor.NextJumpOrient = raycastHitList[nearestRayListIndex].normal;  //反射方向是前方物体表层的法线方向
                                                                                                           // 反弹方向计算 垂直入射 和 极小夹角时会非常近似

                    this.CurrentImpactInfor.EndPosition = raycastHitList[nearestRayListIndex].point + relativePerpPos;  // + relativePerpPos 修复弹道在障碍物接触到墙面sprite会有很小的边缘的问题
                    CurrentImpactInfor.LastImpactCenter = raycastHitList[nearestRayListIndex].transform.position;
                    endPos = this.CurrentImpactInfor.EndPosition;

                    ifCheck = true;
                }

                Vector2Int colliderCharId = new Vector2Int(-1, -1);
                // Character branch: at most one character is held here, and its hit distance is
                // measured from the origin of the ray that found it.
                if (colliderCharList.Count != 0)
                {
                    colliderCharList = colliderCharList.OrderBy(target =>
                    Vector3.Distance(rayStartPositon, target.transform.position)).ToList();

                    float atakeDistOnTarget = Vector3.Distance(rayPosList[collisionCharIndex.x],
                        raycastHits[collisionCharIndex.x][collisionCharIndex.y].point);
                    Vector3 targetPos = raycastHits[collisionCharIndex.x][collisionCharIndex.y].point;

                    if (ifCheck)
                    {
                        /// 障碍物链接的方式中更加细小不容易接触到（在非平面接触两种条件中） 两条射线中近物体有障碍物
                        if (!this.IgnoredAva &&!this.CanThrough && Physics.CheckBox(transform.position,
                            this.m_CheckBoxHalfSize, 
                            transform.rotation,
                            this.TargetLayer))
                        {
                            ifCheck = true;
                            // 对于障碍物的判断 使用两个射线证实是否能够击中物体 目前用Ray检测不到在开始检测时已经在物体内部的物体
                            endPos = transform.position + rayOrient * 0.1f;  // sprite < projectile == 激光占据位置 > head
                            this.CurrentImpactInfor.ContinueBouncy = false;
                        }
                        // 障碍物距离小于角色 则阻断 生成最后一个弹道
                        // 如果目标没有被直接攻击 则最终的触碰点应该是目标的面
                        else if (atakeDistOnTarget < nearestDist && !this.CanThrough &&
                            colliderCharList[0] != this.IgnoredAva)
                        {
                            colliderCharId = collisionCharIndex;
                            farestBounceDist = atakeDistOnTarget;

                            endPos = targetPos;
                            // 当直接对敌人就爱口碑阻止 可能会穿透到背景障碍 但绝不比目标打击的更靠后，因此取两个射线绝对没有任何效果时
                            // 向外边扩一点防止穿透到背景

                            if (Physics.Raycast(rayStartPositon + Vector3.Cross(rayOrient, Vector3.forward).normalized * RayWidth, rayOrient, out RaycastHit t_hit,
                                atakeDistOnTarget, this.TargetLayer))
                            {
                                endPos = t_hit.point;
                            }
                            else if (Physics.Raycast(rayStartPositon - Vector3.Cross(rayOrient, Vector3.forward).normalized * RayWidth, rayOrient, out t_hit,
                                atakeDistOnTarget, this.TargetLayer))
                            {
                                endPos = t_hit.point;
                            }

                            this.CurrentImpactInfor.ContinueBouncy = false;
                        }
                        else
                        {
                            // 只有未直接击中角色才能使用障碍物进行反弹 || 如果主控硬直会背角色放置在环境地面以下 此时再碰到地面障碍反弹不断重生成分弹道 会很多

                            colliderCharId = collisionPassObsIndex;
                            // 超出特效基本长度的角色被移除掉
                            for (int i = colliderCharList.Count - 1; i >= 0; i--)
                            {
                                if (Vector3.Distance(rayStartPositon, colliderCharList[i].transform.position) >= nearestDist)
                                {
                                    colliderCharList.RemoveAt(i);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            // 列表中已经剔除了所有超过距离的水平排列多个目标 最终为一个距离最近的角色或障碍物
                            this.CurrentImpactInfor.ContinueBouncy = true;

                            // colliderCharList 在射线控制器和障碍物碰撞检测器并基本相同 大概率是头部射线角色没有被碰撞物挡住 表现在效果器外
                            //  第一个可伤害的物体身上 为了修复这样的问题 我们可以使用障碍物检测器的限制方式 限定射线对角色的检测范围
                            //  使效果器可以显示在被障碍物挡住的代理角色身上
                            this.CurrentImpactInfor.EndPosition = endPos;

                            // 设置合适的 方向向量
                            // 入射点与障碍物的角度越垂直 最终就对障碍物表面左右正投影 2D平面置入反方向 3D拓扑表面才是旋转方向
                            Vector3 nextbounceOrient = Vector3.Reflect(transform.right, this.CurrentImpactInfor.NextJumpOrient);

                            this.CurrentImpactInfor.NextJumpOrient = nextbounceOrient;   // 创建和此段弹道同方向的弹道

                            Debug.Log($"以障碍物作为弹跳点 ： {this.CurrentImpactInfor.EndPosition.x} | {this.CurrentImpactInfor.EndPosition.y}");
                        }
                    }
                    else
                    {
                        // 当角色不能被弹道突破 但是第一个角色不会阻止射线继续 
                        // 此时以第一个角色的偏向作为终点的依据 消除配合 当面前有角色时 弹道会瞬间就销毁
                        if (!this.CanThrough)
                        {
                            colliderCharId = collisionCharIndex;
                            farestBounceDist = Vector3.Distance(rayStartPositon, targetPos);

                            if (Physics.Raycast(rayStartPositon + Vector3.Cross(rayOrient, Vector3.forward).normalized * RayWidth, rayOrient, out RaycastHit t_hit,
                                farestBounceDist + 0.05f, this.TargetLayer))
                            {
                                endPos = t_hit.point;
                            }
                            else if (Physics.Raycast(rayStartPositon - Vector3.Cross(rayOrient, Vector3.forward).normalized * RayWidth, rayOrient, out t_hit,
                                farestBounceDist + 0.05f, this.TargetLayer))
                            {
                                endPos = t_hit.point;
                            }
                            else if (Physics.Raycast(rayStartPositon, rayOrient, out t_hit,
                                farestBounceDist + 0.05f, this.TargetLayer))
                            {
                                endPos = t_hit.point;
                            }
                            this.CurrentImpactInfor.ContinueBouncy = false;

                            ifCheck = true;
                        }
                        else
                        {
                            // A beam that passes through targets and meets no obstacle runs its
                            // full length and does not bounce.
                            endPos = rayStartPositon + rayOrient * this.RayMaxDistance;
                            this.CurrentImpactInfor.EndPosition = endPos;
                            this.CurrentImpactInfor.ContinueBouncy = false;
                        }
                    }
                }
                else
                {
                    // 射线前方没有角色 不需要检查角度 finish扫描
                    // 障碍物距离小于角色 ||
                    if (!this.IgnoredAva && !this.CanThrough && Physics.CheckBox(transform.position,
                            this.m_CheckBoxHalfSize,
                            transform.rotation,
                            this.TargetLayer))
                    {
                        ifCheck = true;
                        // 对于障碍物的判断 使用两个射线证实是否能够击中物体 目前用Ray检测不到在开始检测时已经在物体内部的物体
                        endPos = transform.position + rayOrient * 0.1f;  // sprite < projectile == 激光占据位置 > head
                        this.CurrentImpactInfor.ContinueBouncy = false;
                    }
                    else if (ifCheck)
                    {
                        this.CurrentImpactInfor.ContinueBouncy = true;
                        this.CurrentImpactInfor.EndPosition = endPos;

                        // 设置合适的 方向向量
                        // 入射点与障碍物的角度越垂直 最终就对障碍物表面左右正投影 2D平面置入反方向 3D拓扑表面才是旋转方向
                        Vector3 nextbounceOrient = Vector3.Reflect(transform.right, this.CurrentImpactInfor.NextJumpOrient);

                        this.CurrentImpactInfor.NextJumpOrient = nextbounceOrient;   // 创建和此段弹道同方向的弹道
                    }
                    else
                    {
                        endPos = rayStartPositon + rayOrient * this.RayMaxDistance;
                        this.CurrentImpactInfor.EndPosition = endPos;
                        this.CurrentImpactInfor.ContinueBouncy = false;
                    }
                }

            }
            endPos = new Vector3(endPos.x, endPos.y, 0);
            // The collider is 0.1 longer than the start-to-end distance and centred at half its
            // length on local x, so it extends forward from the origin. For example, from (0,0) to
            // (3,4) the length is 5.1 and the centre is (2.55,0,0).
            float boxColliderLength = Vector3.Distance(endPos, rayStartPositon) + 0.1f;
            float boxColliderWidth = this.RayWidth;
            CurBoxCollider.size = new Vector3(boxColliderLength, boxColliderWidth * 2, 1);
            CurBoxCollider.center = new Vector3(boxColliderLength * 0.5f, 0, 0);

            // The sprite length follows the collider length, and the blend sprite copies the size.
            this.MySpriteRenderer.size = new Vector2(boxColliderLength, this.MySpriteRenderer.size.y);
            if (this.BlenderSprite)
            {
                this.BlenderSprite.size = this.MySpriteRenderer.size;
            }

            if (this.m_RayEndImpactEffect)
            {
                // The end effects are placed along rayOrient at the collider length; for a unit
                // direction, that is 0.1 past the end point.
                this.m_RayEndImpactEffect.transform.position = rayStartPositon + rayOrient * boxColliderLength;
                this.m_RayEndImpactEffect.AssignSpriteRenderSort(this.m_BaseSortorder + 10);
            }

            if (this.m_SpawnedSmokeEffect)
            {
                this.m_SpawnedSmokeEffect.transform.position = rayStartPositon + rayOrient * boxColliderLength;
                this.m_SpawnedSmokeEffect.AssignParticleRenderSort(this.m_BaseSortorder + 10);
            }

            // The return value is exactly ContinueBouncy, which the chain builder uses to decide
            // whether to spawn the next link.
            if (this.CurrentImpactInfor.ContinueBouncy)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 射线的伤害控制器 射线通过碰撞区域直接做出伤害
        /// 为了控制射线伤害的频率 酱射线的检测分为两个部分 1. 射线实际的检测 控制射线的检测方式
        /// 2. 伤害的问题 当其粘贴的对象为角色则可以无惰性持续伤害  对于障碍物伤害的频率为m_ContinueDmgBreak
        /// </summary>
        /// <returns></returns>
        protected IEnumerator ContinueDmgTimer()
        {
            // Runs once per frame. While the timer is below m_ContinueDmgBreak, the collider stays
            // on and the timer grows. Once the interval is reached, the collider is off for that
            // frame, targets not hit in the interval are dropped, and the hit list resets. With an
            // interval of 0, the collider is off and the sweep runs every frame.
            float timer = 0;
            // 以下两种方式只能使用与OnTriggerStay更新
            while (true)
            {
                yield return null;
                if (timer < this.m_ContinueDmgBreak)
                {
                    timer += Time.deltaTime;
                    // 伤害状态 需要打开碰撞器 实现onTriggerStay
                    CurBoxCollider.enabled = true;
                    continue;
                }
                // 伤害计算完毕之后 遍历列表中所有 中允许可移除的项目
                else
                {
                    timer = 0;
                    CurBoxCollider.enabled = false;
                    for (int i = 0; i < this.TargetList.Count; i++)
                    {
                        if (!this.TargetHitThisBreak.Contains(TargetList[i]))
                        {
                            this.RemoveTargetFromList(TargetList[i]);
                            // Stepping i back makes up for the removal, which shifts the next
                            // target into slot i.
                            i--;
                        }
                    }
                    this.TargetHitThisBreak.Clear();
                }
            }
        }

        protected void RemoveTargetFromList(BasicAvatar ba)
        {
            // The avatar must be a key in TargetEffectDict, because the indexer throws for a
            // missing key; its effect is hidden before both collections drop it.
            if (this.TargetEffectDict[ba])
            {
                this.TargetEffectDict[ba].DisappearSelf();
            }
            this.TargetEffectDict.Remove(ba);
            this.TargetList.Remove(ba);
        }

        public override void ToggleProCollision(bool toggle)
        {
            // The beam's own box collider follows the same toggle as the base collision.
            base.ToggleProCollision(toggle);
            this.CurBoxCollider.enabled = toggle;
        }

        /// <summary>
        /// 与OnTriggerEnter2D相同 要继续执行 就要在基类也重写父类方法
        /// </summary>
        /// <param name="other"></param>
        public override void OnTriggerEnter(Collider other)
        {
            // Target branch: each avatar is handled once, through m_ImpactChar. The contact point
            // is the box surface point nearest the avatar; a hit effect spawns only for a
            // pass-through beam, and a sound plays on every first contact.
            int otherLayer = 1 << other.gameObject.layer;
            if ((otherLayer & this.TargetLayer) == otherLayer)
            {
                // Colliders on target layers are expected to carry AvaSelfCollDetecter.
                BasicAvatar ba = other.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                if (IgnoredAva == ba)
                {
                    return;
                }
                if (ba.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive && 
                    ba != this.IgnoredAva && 
                    !(this.m_ImpactChar.Contains(ba)))
                {
                    this.m_ImpactChar.Add(ba);

                    // point from surface
                    Vector3 contactPoint = CurBoxCollider.ClosestPoint(ba.transform.position);
                    this.TriggerActionByHitTargetLayer(ba, contactPoint);  // 传contactPoint是特效模拟上的需要 项目实际原理不会用到，

                    if (this.CanThrough)
                    {
                        this.SpawnHitEffectObj(HitTargetObjEffectPre,
                            contactPoint,
                            this.transform.right,
                            TypeOfEffectRenderSort.CoverOwner,
                            ba.BaseSprite.sortingOrder);
                    }

                    this.SpawnHitTargetSE(ba.transform.position);     // SE可能会出现无限生成的情况
                }
            }
            else if (other.gameObject.layer == (int)LayerDefine.EntityAvaDetec || (
                other.gameObject.layer == (int)LayerDefine.TerrainObs && other.CompareTag("Bunker")))
            {
                // 从要escape那里继承过来的话 需要上季更换的操作不用再原有基础上创建 即不用再遍历的一层创建beserker
                IBreakableObj bunker = other.GetComponent<IBreakableObj>();
                if (bunker != null && bunker != this.IgnoreBunker)
                {
                    if (bunker.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.Unlim ||
                        (bunker.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy && this.ProjectileCamp == CampOfProjectile.EnermyPro) ||
                        (bunker.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyPlayer && this.ProjectileCamp == CampOfProjectile.PlayerPro))
                    {
                        bunker.TakeDamage(this.CurProDmg);
                    }
                }
            }
        }

        /// <summary>
        /// The stay and exit overrides are empty and do not call the base, so no base stay or exit
        /// handling runs for the beam.
        /// </summary>
        protected override void OnTriggerStay(Collider other)
        {
        }

        protected override void OnTriggerExit(Collider other) 
        {
        }

        protected override void OnRecycle(TypeOfProEndLife endLifeType)
        {
            // Resets the chain state so a pooled ray comes back as a plain non-head ray; a derived
            // ray also removes itself from its head's list and drops the back link.
            base.OnRecycle(endLifeType);
            this.IsHeadRay = false;
            this.DerivedBounceRayList.Clear();
            if (this.MyHeadLaserRay)
            {
                this.MyHeadLaserRay.DerivedBounceRayList.Remove(this);
                this.MyHeadLaserRay = null;
            }
        }
    }
}
