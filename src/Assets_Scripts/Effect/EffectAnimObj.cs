/*
 * Base component for pooled visual effects spawned from a PathologicalGames SpawnPool. OnSpawned
 * records the pool and calls InitSelfData, which restores sprite alpha, restarts particles, starts
 * an optional one-axis DOTween stretch and plays sounds. Update counts lifetime for fixed-time
 * effects and applies follow, facing and particle-rotation sync. LateUpdate keeps the sorting
 * order offset from a tracked object. DisappearSelf ends the effect immediately, after a sprite
 * fade, or after particles stop and a delay; DespawnSelfFunc then stops the lifetime sound,
 * unregisters from the avatar, returns to the pool and kills the stretch tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Pixeye.Unity;

public class EffectAnimObj :MonoBehaviour
{
	[HideInInspector]
    public StateOfSpawn SpawnState;

	[TooltipAttribute("是否按固定时间结束")]
	public bool IfEndByFixTime;

    /// <summary>
    /// Seconds since spawn. It advances only while IfEndByFixTime is set and is compared with
    /// LastTime in Update.
    /// </summary>
    protected float m_passedTime;

    public SpriteRenderer MySprite;

    public Animator MyAnimator;

	public ParticleSystem MyParticle;

    /// <summary>
    /// Renderer of MyParticle, fetched in InitSelfData. It stays null without a MyParticle, which
    /// AssignParticleRenderSort checks.
    /// </summary>
    protected Renderer MyParRenderer;

    public EffectAnimEvent MyEffectAnimEvent;

    protected PathologicalGames.SpawnPool m_EffectPool;

    #region  跟随某个物体
    /// <summary>
    /// The follow and facing targets below are read only while SpawnState is Spawned, and
    /// OnDespawned clears them.
    /// </summary>
    protected bool FollowTransFlag;

    protected Transform FollowingTrans;

    protected bool SyncTowardWithTransFlag;

    protected Transform TransSyncToward;

    #endregion

    #region 附着于一个角色身上，并伴随其生命周期
    /// <summary>
    /// Set by AttachToAvatar. DespawnSelfFunc asks this avatar to drop the effect before returning
    /// it to the pool.
    /// </summary>
    [HideInInspector]
    public BasicAvatar AttachedAva;

    protected bool IfSyncWithOneRenderSort;

    protected BasicObj TargetRenderSyncObj;

    protected TypeOfSyncWithObjSort SyncWithObjSortType;

    /// <summary>
    /// Recomputed each LateUpdate as the target sprite's order plus or minus 5. For example, order
    /// 20 gives 25 for CoverTarget and 15 for UnderTarget.
    /// </summary>
    protected int SyncTargetSortIndex;

    #endregion

    [TooltipAttribute( "是否通过渐隐(非粒子)后回收" )]
    public bool IfDespawnByFade;

	[TooltipAttribute( "粒子是否与物体同步旋转角度" )]
	public bool IfParticleRotateWithObj;

	[TooltipAttribute( "粒子指定的同步选择的物体(非必要)" )]
	public Transform ParticleSyncRotTrans;

	[TooltipAttribute( "粒子初始旋转 同步额外偏移角度" )]
	public float ParticleSyncRotOffsetAngle;

    #region   注意：纯特效物体 轴旋转前使用 由父物体翻转控制整体镜像
    [Foldout( "单轴缩放相关",true )]

    [TooltipAttribute( "是否在生命周期内持续拉伸一个轴" )]
    public bool IfKeepStretchOneAxis;

    [TooltipAttribute( "要拉伸的轴" )]
    public AxisOfStretch StretchAxis;

    /// <summary>
    /// Tween from StartSelfStretch. DespawnSelfFunc and DetachFromTargetAva kill it so it does not
    /// keep scaling an instance back in the pool.
    /// </summary>
    protected Tweener StretchAxisTw;
    #endregion

	#region 音效相关
	[Foldout("音效相关",true)]
	[TooltipAttribute("起始时的一次性音效")]
	public GameObject OnceSFXPre;

	[TooltipAttribute("生命周期内存在的音效(随特效消失而停止)")]
	public GameObject LifeTimeSFXPre;

	[Foldout("音效相关",false)]
	[HideInInspector]
	public SoundEffectObj LifeTimeSFX;

	#endregion

    [TooltipAttribute("若是按时间回收,其持续时间")]
    public float LastTime = 1f;

    [TooltipAttribute("回收时是否移至对象池节点")]
    public bool IfSetParentWhenDespawn = true;

    [TooltipAttribute( "" )]
    public List<ParticleSystem> ParticleSysList = new List<ParticleSystem>();

    /// <summary>
    /// Renderers matching ParticleSysList by index, rebuilt on every spawn so
    /// AssignParticleRenderSort can set them all.
    /// </summary>
    protected List<Renderer> MyParRenList = new List<Renderer>();

    [TooltipAttribute("带粒子/渐隐的despawn延迟时间")]
    public float DespawnDelayTime = 1f;

    [TooltipAttribute("拉伸轴初始值")]
    public float StretchAxisOriValue = 0.05f;

    [TooltipAttribute("拉伸轴目标值")]
    public float StretchAxisTargetValue = 1f;

    [Foldout( "单轴缩放相关",false )]   
    [TooltipAttribute("达成拉伸的时间")]
    public float FinishStretchTime = 1f;

    public enum AxisOfStretch
    {
        StretchX,
        StretchY
    }

    public enum StateOfSpawn
    {
        Null,
        Despawned,
        Spawned            
    }

    /// <summary>
    /// Marks Spawned before InitSelfData, so the per-frame sync in Update and LateUpdate starts
    /// only from here.
    /// </summary>
    public virtual void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        m_EffectPool = pool;
        m_passedTime = 0f;

        SpawnState = StateOfSpawn.Spawned;

        InitSelfData();
    }

    /// <summary>
    /// Clears the follow, facing, avatar and sort-sync targets so a reused instance starts
    /// untracked. Sound and tween cleanup happens in the despawn paths instead.
    /// </summary>
    public virtual void OnDespawned()
    {
        SpawnState = StateOfSpawn.Despawned;

        StopFollowing();
        StopSyncToward();
        AttachedAva = null;
        IfSyncWithOneRenderSort = false;
        TargetRenderSyncObj = null;
    }

    /// <summary>
    /// Puts a pooled instance back into its starting state. Subclasses override it and call base
    /// first.
    /// </summary>
    public virtual void InitSelfData()
    {
        if (MySprite)
            MySprite.color = new Color(1f, 1f, 1f, 1f);

        if(MyEffectAnimEvent)
            MyEffectAnimEvent.InitRelative(this);

        if(MyParticle)
        {
            MyParRenderer = MyParticle.GetComponent<Renderer>();

            MyParticle.Play();
            ParticleSystem.EmissionModule emModule = MyParticle.emission;
            emModule.enabled = true;
        }

        // Cleared first so repeated spawns do not pile up duplicate renderers.
        MyParRenList.Clear();
        for (int i = 0; i < ParticleSysList.Count; i++)
        {
            MyParRenList.Add( ParticleSysList[i].GetComponent<Renderer>() );

            ParticleSysList[i].Play();
			ParticleSystem.EmissionModule emModule = ParticleSysList[i].emission;
			emModule.enabled = true;
        }

        // The other axes are forced to 1, overwriting any earlier scale. The tween then grows the
        // chosen axis from StretchAxisOriValue to StretchAxisTargetValue over FinishStretchTime,
        // for example 0.05 to 1 in 1 second.
        if(IfKeepStretchOneAxis)
        {
            switch(StretchAxis)
            {
                case AxisOfStretch.StretchX:
                    transform.localScale = new Vector3(StretchAxisOriValue, 1f, 1f);
                    break;
                 case AxisOfStretch.StretchY:
                    transform.localScale = new Vector3(1f, StretchAxisOriValue, 1f);
                    break;
            }

            StartSelfStretch();
        }

		if(OnceSFXPre)
		{
			AudioManager.PlaySoundEffect(OnceSFXPre,transform.position);			
		}

		if(LifeTimeSFXPre)
		{
			LifeTimeSFX = AudioManager.PlaySoundEffect(LifeTimeSFXPre,transform.position);
		}
    }

    protected virtual void OnEnable()
    {

    }

    // Use this for initialization
    protected virtual void Start()
    {
    }
    
    // Update is called once per frame
    protected virtual void Update()
    {
        // This timer runs regardless of SpawnState. On reaching LastTime it calls DisappearSelf
        // and restarts at 0, so with LastTime 1 it fires about once a second while the object
        // stays active.
        if(IfEndByFixTime)
        {
            m_passedTime += Time.deltaTime;

            if(m_passedTime >= LastTime)
            {
                DisappearSelf();
                m_passedTime = 0f;
            }
        }

        if(SpawnState == StateOfSpawn.Spawned)
        {
            if(FollowTransFlag && FollowingTrans)
            {
                transform.position = FollowingTrans.position;
            }

            if(SyncTowardWithTransFlag && TransSyncToward)
            {
                SetEffectToward( TransSyncToward.right );
            }

			if(IfParticleRotateWithObj)
			{
				SyncParticleStartRotation();
			}
        }        
    }
        
    protected virtual void LateUpdate()
    {
        if(SpawnState == StateOfSpawn.Spawned)
        {
            // Recomputed every frame so the effect stays 5 orders above or below the target as the
            // target's own order changes.
            if(IfSyncWithOneRenderSort && TargetRenderSyncObj)
            {
                switch(SyncWithObjSortType)
                {
                    case TypeOfSyncWithObjSort.CoverTarget:
                        SyncTargetSortIndex = TargetRenderSyncObj.BaseSprite.sortingOrder + 5;
                        break;
                    case TypeOfSyncWithObjSort.UnderTarget:
                        SyncTargetSortIndex = TargetRenderSyncObj.BaseSprite.sortingOrder - 5;
                        break;
                }

                AssignSpriteRenderSort( SyncTargetSortIndex );
                AssignParticleRenderSort( SyncTargetSortIndex );
            }
        }
    }

    #region  special effects func

    #region  如对应的Renderer

    public virtual void AssignSpriteRenderSort( int index )
    {
        if (MySprite == null)
            return;

        MySprite.sortingOrder = index;
    }

    /// <summary>
    /// Covers MyParticle's renderer and every renderer gathered from ParticleSysList.
    /// </summary>
    public virtual void AssignParticleRenderSort( int index )
    {
        if (MyParRenderer)
        {
            MyParRenderer.sortingOrder = index;
        }

        for (int i = 0; i < MyParRenList.Count; i++)
        {
            MyParRenList[i].sortingOrder = index;
        }
    }

    /// <summary>
    /// Only stores the target. The orders are applied from the next LateUpdate while Spawned, and
    /// despawn clears the target.
    /// </summary>
    public void SyncRenderSortWithAnObj(BasicObj targetObj , TypeOfSyncWithObjSort syncType)
    {
        IfSyncWithOneRenderSort = true;
        TargetRenderSyncObj = targetObj;
        SyncWithObjSortType = syncType;
    }
    #endregion


    /// <summary>
    /// Places the effect at the midpoint; for example, (0,0,0) and (4,2,0) give (2,1,0).
    /// </summary>
    public void SetPositionBtwTwo(Vector3 SelfPos,Vector3 ObjPos)
    {
        Vector3 midWayPos = (SelfPos + ObjPos) * 0.5f;
        transform.position = midWayPos;
    }
    #region  Animator Func

    /// <summary>
    /// Drives the animator float AnimSpeed and does nothing when no animator is set.
    /// </summary>
    public void ChangeAnimSpeed(float index)
    {
        if (MyAnimator == null)
            return;

        MyAnimator.SetFloat( "AnimSpeed",index );
    }

    #endregion

    #region transform func

    /// <summary>
    /// index=1时为从右看向左代表镜像
    /// </summary>
    /// <param name="index"></param>
    public void FlipOnXAxis( int index )
    {
        if (index == 1)
        {
            transform.localScale = new Vector3( Mathf.Abs(transform.localScale.x), 1f, 1f );

            for (int i = 0; i < ParticleSysList.Count; i++)
            {
                ParticleSysList[i].transform.localScale = new Vector3( Mathf.Abs(ParticleSysList[i].transform.localScale.x), 1f, 1f );
            }
        }
        else if (index == 2)
        {
            transform.localScale = new Vector3( -Mathf.Abs(transform.localScale.x), 1f, 1f );

            for (int i = 0; i < ParticleSysList.Count; i++)
            {
                ParticleSysList[i].transform.localScale = new Vector3( -Mathf.Abs(ParticleSysList[i].transform.localScale.x), 1f, 1f );
            }
        }
    }

    /// <summary>
    /// Mirrors FlipOnXAxis for the Y axis, resetting X and Z to 1, which discards any X flip or X
    /// stretch.
    /// </summary>
    public void FlipOnYAxis(int index)
    {
        if (index == 1)
        {
            transform.localScale = new Vector3( 1f, Mathf.Abs(transform.localScale.y), 1f );

            for (int i = 0; i < ParticleSysList.Count; i++)
            {
                ParticleSysList[i].transform.localScale = new Vector3( 1f, Mathf.Abs(ParticleSysList[i].transform.localScale.y), 1f );
            }
        }
        else if (index == 2)
        {
            transform.localScale = new Vector3( 1f, -Mathf.Abs(transform.localScale.y), 1f );

            for (int i = 0; i < ParticleSysList.Count; i++)
            {
                ParticleSysList[i].transform.localScale = new Vector3( 1f, -Mathf.Abs(ParticleSysList[i].transform.localScale.y), 1f );
            }
        }
    }

    /// <summary>
    /// 默认override target toward的意思是与自身right方向平行
    /// 通过向量求夹角（0-180度）传入目标方向向量，让特效朝向平行于此目标方向
    /// </summary>
    /// <param name="targetTowardV"></param>
    public void SetEffectToward(Vector3 targetTowardV)
    {
        // Vector3.Angle returns an unsigned 0 to 180, so the z of the cross product picks the turn
        // direction. For example, right (1,0,0) and target (0,-1,0) give 90 with z = -1, so the
        // effect turns -90 about Z.
        float angle = Vector3.Angle( targetTowardV , transform.right );

        int delIndex = 1;
        if (Vector3.Cross( transform.right, targetTowardV).z < 0)
        {
            delIndex = -1;
        }

        transform.eulerAngles += new Vector3(0f, 0f, angle * delIndex);
    }

    public void CorrectYAxisFlipByToward()
    {
        // A positive dot means right points into the +X half, which makes Y scale negative;
        // otherwise Y scale is made positive.
        float delValue = Vector3.Dot( transform.right , Vector3.right );

        if(delValue > 0f)
        {
            FlipOnYAxis(2);
        }else
        {
            FlipOnYAxis(1);
        }        
    }

    /// <summary>
    /// DOTween scales only the chosen axis from its current value. InitSelfData sets that start
    /// value before calling this.
    /// </summary>
    public void StartSelfStretch()
    {
        switch (StretchAxis)
        {
            case AxisOfStretch.StretchX:
                StretchAxisTw = transform.DOScaleX( StretchAxisTargetValue , FinishStretchTime );
                break;
            case AxisOfStretch.StretchY:
                StretchAxisTw = transform.DOScaleY( StretchAxisTargetValue, FinishStretchTime );
                break;
        }
    }

    #endregion

    #region  SpriteRenderer

    /// <summary>
    /// SpriteRenderer.size affects the drawn size only in sliced or tiled draw modes.
    /// </summary>
    public void SetMySpriteSize(float length, float width)
    {
        MySprite.size = new Vector2( length , width );
    }

    #endregion

    #region  Follow transform behaviour
    public void StarttoFollowTrans(Transform trans)
    {
        FollowTransFlag = true;
        FollowingTrans = trans;
    }

    public void StopFollowing()
    {
        FollowTransFlag = false;
        FollowingTrans = null;
    }

    public void StartToSyncTowardWithTrans(Transform trans)
    {
        SyncTowardWithTransFlag = true;
        TransSyncToward = trans;
    }

    public void StopSyncToward()
    {
        SyncTowardWithTransFlag = false;
        TransSyncToward = null;
    }

	public void SyncParticleStartRotation()
	{
		if(!IfParticleRotateWithObj)
			return;

		for (int i = 0; i < ParticleSysList.Count; i++) 
		{
			ParticleSystem.MainModule mainModule = ParticleSysList[i].main;
			// The object's Z angle is negated, the offset is added and the sum is converted to
			// radians. For example, Z 30 with offset 10 gives -20 degrees, about -0.35 rad. Only
			// particles emitted afterwards use the new start rotation.
			mainModule.startRotation = (-transform.rotation.eulerAngles.z + ParticleSyncRotOffsetAngle) * Mathf.Deg2Rad;
		}
	}
    #endregion

    #endregion


    public void PlayMyParticle()
    {
        for (int i = 0; i < ParticleSysList.Count; i++)
        {
            // Null entries in the list are skipped.
            if (ParticleSysList[i])
                ParticleSysList[i].Play();
        }
    }

    public void StopMyParticle()
    {
        for (int i = 0; i < ParticleSysList.Count; i++)
        {
            if (ParticleSysList[i])
                ParticleSysList[i].Stop();
        }
    }

    /// <summary>
    /// Registers with the avatar first, then stores it so DespawnSelfFunc can unregister later.
    /// </summary>
    public virtual void AttachToAvatar( BasicAvatar targetAva)
    {
        targetAva.GetEffectObjAttachToSelf(this);
        AttachedAva = targetAva;
    }

    /// <summary>
    /// Returns the effect to the pool like DespawnSelfFunc but does not unregister from
    /// AttachedAva. It despawns only when a pool is set and the instance is still spawned.
    /// </summary>
    public virtual void DetachFromTargetAva()
    {       
        if(LifeTimeSFX)
        {
            LifeTimeSFX.StopAndDespawnSFX();
            LifeTimeSFX = null;
        }

        if(null != StretchAxisTw)
        {
            StretchAxisTw.Kill();
            StretchAxisTw = null;
        }

        // The IsSpawned check keeps a second call from despawning an instance that is already back
        // in the pool.
        if (m_EffectPool && m_EffectPool.IsSpawned(transform))
        {
            m_EffectPool.Despawn(transform);

            if (IfSetParentWhenDespawn)
            {
                // Moves the effect under the pool's transform at its origin, so it no longer rides
                // along with a former parent such as a weapon.
                transform.parent = m_EffectPool.transform;
                transform.localPosition = Vector3.zero;
            }
        }
    }

    protected void FadeThenDespawn()
    {
        if(MySprite)
        {
            // Fades the sprite alpha to 0 over DespawnDelayTime and then despawns. InitSelfData
            // restores the alpha on the next spawn.
            MySprite.DOFade( 0f , DespawnDelayTime ).OnComplete( () => { DespawnSelfFunc(); } );
        }else
        {
            DespawnSelfFunc();
        }
    }

    protected void DespawnSelfFunc()
    {
		if(LifeTimeSFX)
		{
			LifeTimeSFX.StopAndDespawnSFX();
			LifeTimeSFX = null;
		}

        if (AttachedAva)
        {
            AttachedAva.RemoveAttachedEffectObj(this);
        }
        if (m_EffectPool.IsSpawned(transform))
        {
            m_EffectPool.Despawn(transform);

            if (IfSetParentWhenDespawn)
            {
                transform.parent = m_EffectPool.transform;
                transform.localPosition = Vector3.zero;
            }
        }

        if(null != StretchAxisTw)
        {
            StretchAxisTw.Kill();
            StretchAxisTw = null;
        }
    }

    /// <summary>
    /// Gives particles already emitted DespawnDelayTime seconds to play out after StopMyParticle.
    /// </summary>
    IEnumerator DelayDespawnSelf()
    {
        yield return new WaitForSeconds(DespawnDelayTime);
        DespawnSelfFunc();
    }

    public enum TypeOfSyncWithObjSort
    {
        CoverTarget,
        UnderTarget,
    }

    public virtual void DisappearSelf()
    {
        // Returns without effect when no pool has been recorded, or when the object is inactive,
        // since Unity cannot start a coroutine on an inactive GameObject.
        if (m_EffectPool == null)
            return;

        if ( !gameObject.activeInHierarchy )
            return;

        // With no listed particle systems, the effect either fades or despawns at once. With
        // particle systems, it stops them and despawns after a delay.
        if (ParticleSysList.Count == 0)
        {
            if (IfDespawnByFade)
            {
                FadeThenDespawn();
            }
            else
            {
                DespawnSelfFunc();
            }
        }
        else
        {
            StopMyParticle();

            StartCoroutine( DelayDespawnSelf() );
        }         
    }

    #region 零碎的伪函数 供animation eventplayer调用的伪函数

    /// <summary>
    /// Empty hook that animation events call; EnemySpawnEffect and RecycleBotEffect override it.
    /// </summary>
    public virtual void NoneParaFun01()
    {

    }
    #endregion
}
