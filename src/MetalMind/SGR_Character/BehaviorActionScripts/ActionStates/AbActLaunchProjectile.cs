/*
 * Builds, launches and sets up projectiles as one ability action, either as ordinary pooled
 * projectiles or as a chain of laser ray segments. InitAbActionProperty copies the inspector
 * ProData into the Ori* base values. The condition check then resolves which prefab to fire
 * through DecideThePro, marks whether the launch was set off by a projectile, and empties the
 * spawn records. LaunchProjectile hands off to the general or laser path, and every spawned
 * projectile is configured through InitProByDiffWork, which recomputes the Cur* stats from the
 * base values and the owner's rates. AfterAllProLaunched plays the sound, shakes the camera and
 * can spawn a radar that hands its first target to each untracked spawned projectile.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Per-launch state (SpawnedPro, SpawnedProList, IfTriggeredByPro, the resolved prefab) lives in
/// fields, so a launch reads what the latest condition check left behind.
/// </summary>
public class AbActLaunchProjectile : BasicAbAction
{
	[Header("发射发射物行为")]
	
	[Tooltip("作用类型")]
	
	// 发射Pro行为的多种作用类型
	public TypeOfWork WorkType;
	
    [Tooltip("发射物的来源类型")]

    // 可来自当前武器或其他武器等等
    public TypeOfProSource ProSourceType;


    [Tooltip("能否被该act发射的Pro再次触发")]

    public bool CanBeTriggeredBySelfPro;
    
    
	[Tooltip("发射物预制体")]
	
	// 所发射的修罗弹
	public GameObject TheProPre;

	/// <summary>
	/// Component of the prefab, not of a spawned instance; LaunchRayPro reads its IsLaserRayPro
	/// flag.
	/// </summary>
	protected Projectile.BasicProjectile m_thePro;

	/// <summary>
	/// Cleared at the start of each DecideThePro and left null for the inspector source; passed to
	/// InitWProByAbAction.
	/// </summary>
	protected Weapon.BasicWeapon m_theWeaponToGetPro;
	
	protected Vector3 LaunchPos;

	protected Vector3 LaunchTowardVec;
	
	[HideInInspector]
	
	// 所生成的修罗弹
	public Projectile.BasicProjectile SpawnedPro;

	[HideInInspector]

	// 所生成所有子弹的列表
	public List<Projectile.BasicProjectile> SpawnedProList;
	
	/// <summary>
	/// Copied into each projectile by AssignProIgnoredAva.
	/// </summary>
	protected BasicAvatar m_IgnoredAva;

	/// <summary>
	/// Only rewritten when RelativePAb exists; otherwise it keeps the value from the previous
	/// check.
	/// </summary>
	protected bool IfTriggeredByPro;
	
	[HideInInspector]
	
	// 发射物的发射类型
	public ProTypeOfLaunch LaunchProType;

	
	
	
	// 各个类型Pro具有的基础特性
	#region 发射物基础特性相关

	[Pixeye.Unity.Foldout("发射物基础特性设定", true)]
	
	[Tooltip("可否穿透")]
	
	// 发射物可否穿透
	public bool CanThroughTarget;

	[Tooltip("可否弹跳")]

	// 发射物可否弹射
	public bool CanBounce;
	
	
	[Pixeye.Unity.Foldout("发射物基础特性设定", false)]
	
	[Tooltip("最大可弹跳次数")]

	// 最大可弹射次数
	public int MaxBounceTimes = 1;

	#endregion





	// 激光发射物具有的相关特性
	#region 激光发射物相关

	[Pixeye.Unity.Foldout("激光发射物相关", true)]
	
	[Tooltip("射线最大长度")]

	// 射线检测距离
	public float RayMaxDistance = 50f;

	[Tooltip("射线判定宽度")]

	// 射线检测宽度
	public float RayWidth = 0.25f;

	[Tooltip("激光表现图片宽度")]

	public float RayImageWidth = 0.5f;
	
	[Tooltip("Pro碰撞体半径")]

	public float ProCollRadius = 1f;
	
	protected Projectile.LaserRayPro m_theLaserRayPro;

	[Pixeye.Unity.Foldout("激光发射物相关")]
	
	[HideInInspector]
	
	// 射线被碰撞弹射的次数
	public int m_RayBouncedTime;
	
	/// <summary>
	/// Carries the end position, the next direction and the last impact center from one laser
	/// segment into the next SetRay call.
	/// </summary>
	protected Projectile.LaserRayPro.ImpactInfor m_impactInfor;

	#endregion



	

	#region 发射物基础属性相关

	[Tooltip("发射物的属性")]
	
	// 发射物数据
	public AbProData ProData;

	/// <summary>
	/// Base values before owner scaling; filled either from ProData or through
	/// BeUpdatedProDataByProInspector.
	/// </summary>
	protected int OriProDmg;
	
	protected float OriProSpd;
	
	protected float OriProLifeTime;

	protected float OriProCritChance;
	
	protected float OriProHitForceV;
	
	protected float OriProHitTime;

	
	
	/// <summary>
	/// Unclamped results, kept only between the multiply and the clamp against the owner's limits.
	/// </summary>
	protected int tempProDmg;
	
	protected float tempProSpd;
	
	protected float tempProLifeTime;

	protected float tempProCritChance;
	
	protected float tempProHitForceV;
	
	protected float tempProHitTime;

	
	[HideInInspector]
	
	// 计算后发射物数据
	public int CurProDmg;
	
	[HideInInspector]
	
	public float CurProSpd;
	
	[HideInInspector]
	
	public float CurProLifeTime;
	
	[HideInInspector]

	public float CurProCritChance;
	
	[HideInInspector]
	
	public float CurProHitForceV;
	
	[HideInInspector]
	
	public float CurProHitTime;

	[Tooltip("是否重新改变Pro的碰撞体半径")]

	public bool IfOverrideCollRadius;

	[Tooltip("发射物渲染层级")]

	public TypeOfProRender ProRenderType;

	#endregion






	#region 发射物表现相关

	[Pixeye.Unity.Foldout("发射时的表现相关", true)]
	
	[Tooltip("生成发射物时触发音效")]

	// 发射物发射时触发的音效
	public GameObject LaunchProSoundEffectPre;

	[Tooltip("生成发射物时是否振屏")]
	
	public bool ShakeCamWhenSpawn;

	[Tooltip("震动速度")]
	
	public float ShakeSpeed;


	[Tooltip("震动距离")]
	
	public float ShakeRange;


	[Tooltip("震动次数")]
	
	public int ShakeTime;

	[Tooltip("震动衰减")]

	// 震动衰减
	public float ShakeDecay = 0.6f;

	
	[Pixeye.Unity.Foldout("发射时的表现相关")]
	
	[HideInInspector]
	
	public int TestIndex;

	#endregion





	#region 发射物跟踪相关
	
	[Pixeye.Unity.Foldout("发射物跟踪效果", true)]

	[Tooltip("是否自动选择目标跟踪")]

	// 选择跟踪目标类型
	public bool IfAutoTrack;

	[Tooltip("选择跟踪目标的radar")]

	// 探测跟踪目标
	public GameObject TrackRadarPre;

	protected RadarDetecter SpawnedTrackRadar;

	[Tooltip("跟踪的转向速度(角度)")]

	// 跟踪速度
	public float TrackRotSpd = 120f;

	[Tooltip("搜寻层级")]

	// 搜寻层级
	public LayerMask SearchLayerM;

	[Tooltip("搜寻半径")]

	// 搜寻半径
	public float SearchRadius = 10f;

	[Pixeye.Unity.Foldout("发射物跟踪效果", false)]

	[Tooltip("发射物启用跟踪的延迟时间")]

	// 延迟时间
	public float DelayTimeForTrack = 0.1f;
	
	#endregion




	#region 初始化相关

	public override void InitAbActionProperty()
	{
		base.InitAbActionProperty();

		// 获得inspector上的基础属性值
		GetDataOfInspector();


		#region 发射物基础属性初始化

		if (MaxBounceTimes < 1)
		{
			MaxBounceTimes = 1;
		}
		
		#endregion
	}


	/// <summary>
	/// Also runs on every inspector-source spawn through UpdateProDataBySelfInspector, so each
	/// projectile picks up the current ProData.
	/// </summary>
	protected void GetDataOfInspector()
	{
		OriProDmg = ProData.ProDmg;
		OriProSpd = ProData.ProSpd;
		OriProLifeTime = ProData.ProLifeTime;
		OriProCritChance = ProData.ProCritChance;
		OriProHitForceV = ProData.ProHitForceV;
		OriProHitTime = ProData.ProHitTime;


		if (DelayTimeForTrack < 0f)
		{
			DelayTimeForTrack = 0f;
		}
	}


	/// <summary>
	/// Example: OriProDmg 10 at rate 1.25 gives 12.5, and Mathf.RoundToInt rounds halves to even,
	/// giving 12, which is then clamped to the owner's damage limits. The trigger-projectile mode
	/// falls back to the owner's rate when no hit projectile exists.
	/// </summary>
	protected void UpdateProDmg(TypeOfCalcuProp calcuType)
	{
		switch (calcuType)
		{
			case TypeOfCalcuProp.ByAvaOwnerProp:
				tempProDmg = Mathf.RoundToInt(OriProDmg * MyAvaOwner.GlobalDamageRate);
				break;
			case TypeOfCalcuProp.ByTriggerProjectile:
				if (ProWhichHitTarget)
				{
					tempProDmg = Mathf.RoundToInt(OriProDmg * ProWhichHitTarget.CurPropRate_Dmg);
				}
				else
				{
					tempProDmg = Mathf.RoundToInt(OriProDmg * MyAvaOwner.GlobalDamageRate);
				}
				break;
		}

		if (tempProDmg > MyAvaOwner.DamageValueUpperLim)
		{
			CurProDmg = MyAvaOwner.DamageValueUpperLim;
		}
		else if (tempProDmg < MyAvaOwner.DamageValueLowerLim)
		{
			CurProDmg = MyAvaOwner.DamageValueLowerLim;
		}
		else
		{
			CurProDmg = tempProDmg;
		}
	}


	/// <summary>
	/// Multiplies, then clamps; speed 8 at rate 1.5 gives 12, which an upper limit of 10 caps at
	/// 10.
	/// </summary>
	protected void UpdateProSpd()
	{
		tempProSpd = OriProSpd * MyAvaOwner.GlobalProSpdRate;
		
		if (tempProSpd > MyAvaOwner.ProSpdUpperLim)
		{
			CurProSpd = MyAvaOwner.ProSpdUpperLim;
		}
		else if (tempProSpd < MyAvaOwner.ProSpdLowerLim)
		{
			CurProSpd = MyAvaOwner.ProSpdLowerLim;
		}
		else
		{
			CurProSpd = tempProSpd;
		}
	}


	/// <summary>
	/// Copied through with no scaling and no clamp.
	/// </summary>
	protected void UpdateProLifeTime()
	{
		// 暂时不和角色挂钩的属性
		CurProLifeTime = OriProLifeTime;
	}
	
	
	/// <summary>
	/// Additive rather than multiplicative: 0.1 plus a delta of 0.05 gives 0.15, before clamping.
	/// </summary>
	protected void UpdateProCritChance()
	{
		tempProCritChance = OriProCritChance + MyAvaOwner.GlobalCritChanceDeltaValue;
		
		if (tempProCritChance > MyAvaOwner.CritChanceUpperLim)
		{
			CurProCritChance = MyAvaOwner.CritChanceUpperLim;
		}
		else if (tempProCritChance < MyAvaOwner.CritChanceLowerLim)
		{
			CurProCritChance = MyAvaOwner.CritChanceLowerLim;
		}
		else
		{
			CurProCritChance = tempProCritChance;
		}
	}
	
	
	protected void UpdateProHitForceV()
	{
		tempProHitForceV = OriProHitForceV * MyAvaOwner.GlobalHitForceRate;
		
		if (tempProHitForceV > MyAvaOwner.HitForceUpperLim)
		{
			CurProHitForceV = MyAvaOwner.HitForceUpperLim;
		}
		else if (tempProHitForceV < MyAvaOwner.HitForceLowerLim)
		{
			CurProHitForceV = MyAvaOwner.HitForceLowerLim;
		}
		else
		{
			CurProHitForceV = tempProHitForceV;
		}
	}
	
	
	protected void UpdateProHitTime()
	{
		tempProHitTime = OriProHitTime * MyAvaOwner.GlobalHitTimeRate;
		
		if (tempProHitTime > MyAvaOwner.HitTimeUpperLim)
		{
			CurProHitTime = MyAvaOwner.HitTimeUpperLim;
		}
		else if (tempProHitTime < MyAvaOwner.HitTimeLowerLim)
		{
			CurProHitTime = MyAvaOwner.HitTimeLowerLim;
		}
		else
		{
			CurProHitTime = tempProHitTime;
		}
	}
	
	
	/// <summary>
	/// Reloads the base values from ProData before scaling, which undoes any values pushed in
	/// through BeUpdatedProDataByProInspector.
	/// </summary>
	protected void UpdateProDataBySelfInspector()
	{
		GetDataOfInspector();

		UpdateProDataByOwnerParam();
	}



	/// <summary>
	/// Lets outside code push new base values; they last until the next GetDataOfInspector call
	/// replaces them.
	/// </summary>
	public void BeUpdatedProDataByProInspector(int dmg, float spd, float lifeTime, float critChance, float hitForce, float hitTime)
	{
		OriProDmg = dmg;
		OriProSpd = spd;
		OriProLifeTime = lifeTime;
		OriProCritChance = critChance;
		OriProHitForceV = hitForce;
		OriProHitTime = hitTime;

		UpdateProDataByOwnerParam();
	}


	/// <summary>
	/// Only damage depends on the calculation type; it switches to the hit projectile's rate only
	/// when the launch was triggered by a projectile and the passive ability triggers locally.
	/// Without MyAvaOwner, the Cur* values equal the base values with no clamping.
	/// </summary>
	protected void UpdateProDataByOwnerParam()
	{
		// 根据被触发的pro和拥有者计算出一个sum_pro，作为新的attribute
		
		// 默认由AvaOwner指定属性参数
		TypeOfCalcuProp calcuType = TypeOfCalcuProp.ByAvaOwnerProp;
		
		// 如果是由触发的PB指定属性参数
		if (IfTriggeredByPro)
		{
			if (RelativePAb.TriggerArea == BasicPassiveAbility.AreaOfTrigger.LocalTrigger)
			{
				// 用被击中pro的参数确定本次参数
				calcuType = TypeOfCalcuProp.ByTriggerProjectile;
			}
		}


		if (MyAvaOwner)
		{
			UpdateProDmg(calcuType);
			UpdateProSpd();
			UpdateProLifeTime();
			UpdateProCritChance();
			UpdateProHitForceV();
			UpdateProHitTime();
		}
		else
		{
			CurProDmg = OriProDmg;
			CurProSpd = OriProSpd;
			CurProLifeTime = OriProLifeTime;
			CurProCritChance = OriProCritChance;
			CurProHitForceV = OriProHitForceV;
			CurProHitTime = OriProHitTime;
		}
	}



	#endregion



	#region 条件检测

	/// <summary>
	/// Never returns early, so DecideThePro and the reset of the spawn records happen even when the
	/// result is false. DecideThePro runs first so that the prefab check near the end sees the
	/// resolved prefab.
	/// </summary>
	protected override bool CheckSpecificExtraCond()
	{
		bool lResult = true;

		DecideThePro();

		// 为了使用武器射击的弹道
		if (ProSourceType == TypeOfProSource.FromCurWeapon ||
		    ProSourceType == TypeOfProSource.FromTheOtherWeapon)
		{
			if (MyPlayer == false)
			{
				lResult = false;
			}
		}


		if (ProSourceType == TypeOfProSource.TheHitPro)
		{
			if (ProWhichHitTarget == false)
			{
				lResult = false;
			}
			else if (ProWhichHitTarget.ProjectileCamp != Projectile.BasicProjectile.CampOfProjectile.PlayerPro)
			{
				lResult = false;
			}
		}
		
		
		#region 检测是否由Pro触发
		
		// The four projectile-related trigger types count as triggered by a projectile; any other
		// type clears the flag.
		if (RelativePAb)
		{
			if (RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProEliPro
				|| RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAandO
				|| RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva
				|| RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnProRecycle)
			{
				IfTriggeredByPro = true;


				// 如果由自己击中触发，但是不能被自己触发，则不能发射
				if (!CanBeTriggeredBySelfPro)
				{
					if (ProWhichHitTarget.RelaPAbLaunchAct == this)
					{
						lResult = false;
					}
				}
			}
			else
			{
				IfTriggeredByPro = false;
			}
		}
		
		#endregion


		if (!TheProPre)
		{
			lResult = false;
		}
		

		// Cleared here so that tracking and SpawnedPro cover only the projectiles from the launch
		// that follows.
		SpawnedPro = null;
		SpawnedProList.Clear();



		
		return lResult;
	}



	/// <summary>
	/// Resolves the prefab from the source type, then classifies it as laser or general.
	/// </summary>
	protected virtual void DecideThePro()
	{
		m_theWeaponToGetPro = null;

		AbActWeaponLaunchPro lAbActWeaponLaunchPro = null;
		
		switch (ProSourceType)
		{
			// 默认的发射物预制体使用inspector指定
			case TypeOfProSource.FromPAbInspector:
				break;
			
			// 当前武器发射的Pro类别
			case TypeOfProSource.FromCurWeapon:

				// With no player, the weapon stays null and TheProPre is left unchanged.
				m_theWeaponToGetPro = MyPlayer ? MyPlayer.CurrentWeapon : null;


				
				// 如果武器存在，则获得武器发射物的类型
				if (m_theWeaponToGetPro && m_theWeaponToGetPro.MyFireAb && m_theWeaponToGetPro.MyFireAb.CurrentFireAct)
				{
					lAbActWeaponLaunchPro = m_theWeaponToGetPro.MyFireAb
                                                                       .CurrentFireAct
                                                                       .GetComponent<AbActWeaponLaunchPro>();


                    // 如果存在AbActWLP动作，则使用该动作发射的Pro
					if (lAbActWeaponLaunchPro)
					{
						TheProPre = lAbActWeaponLaunchPro.TheProPre;
					}
				}
				break;
			
			// 上把武器发射的Pro类别
			case TypeOfProSource.FromTheOtherWeapon:

				m_theWeaponToGetPro = MyPlayer ? MyPlayer.UnuseWeapon : null;


				
				// 如果武器存在，则获得武器发射物的类型
				if (m_theWeaponToGetPro && m_theWeaponToGetPro.MyFireAb && m_theWeaponToGetPro.MyFireAb.CurrentFireAct)
				{
					lAbActWeaponLaunchPro = m_theWeaponToGetPro.MyFireAb
                                                                       .CurrentFireAct
                                                                       .GetComponent<AbActWeaponLaunchPro>();


                    // 如果存在AbActWLP动作，则使用该动作发射的Pro
					if (lAbActWeaponLaunchPro)
					{
						TheProPre = lAbActWeaponLaunchPro.TheProPre;
					}
				}
				break;

			
			// 击中Pro发射的类别
			case TypeOfProSource.TheHitPro:

                // 如果击中的Pro属于玩家
				if (ProWhichHitTarget && ProWhichHitTarget.ProjectileCamp == Projectile.BasicProjectile.CampOfProjectile.PlayerPro)
				{
					// 用被击中的pro prefab
					TheProPre = ProWhichHitTarget.gameObject;

					// This weapon is passed to InitWProByAbAction for the hit-projectile source.
					m_theWeaponToGetPro = ProWhichHitTarget.RelativeWeapon;
				}
				break;
			
		}


		// 获得正在发射的pro预制体数据
		if (TheProPre)
		{
			// Sets IsLaserRayPro on the prefab's own component, which LaunchRayPro later checks
			// through m_thePro.
			m_thePro = TheProPre.GetComponent<Projectile.BasicProjectile>();

			m_theLaserRayPro = TheProPre.GetComponent<Projectile.LaserRayPro>();
            
            
			if (m_theLaserRayPro)
            {
	            LaunchProType = ProTypeOfLaunch.LaserRayPro;

	            m_theLaserRayPro.IsLaserRayPro = true;
            }
			else
			{
                LaunchProType = ProTypeOfLaunch.GeneralPro;
			}
		}
	}
	
	#endregion
	
	
	
	

	// pro发射逻辑
	#region Pro发射逻辑
	
	protected virtual void LaunchProjectile(Vector3 launchPos, Vector3 towardVec)
	{
		// Position and direction are stored in fields because LaunchOneGeneralPro takes no
		// arguments and AfterAllProLaunched plays its sound at LaunchPos.
		if (!TheProPre)
		{
			return;
		}
		
		LaunchPos = launchPos;
		
		LaunchTowardVec = towardVec;


		
		// 根据发射方式选择正确的发射方法
		
		switch (LaunchProType)
		{
			case ProTypeOfLaunch.GeneralPro:
				LaunchOneGeneralPro();
				break;
			
			case ProTypeOfLaunch.LaserRayPro:
				LaunchRayPro(LaunchPos, LaunchTowardVec);
				break;
		}

	}

	
	// 一般投掷类发射物的发射方式
	protected virtual void LaunchOneGeneralPro()
	{
		// SpawnedPro must be set before AssignProToward, which rotates it. Stats are set up last,
		// through InitProByDiffWork.
		SpawnedPro = ProPool.Spawn(TheProPre).GetComponent<Projectile.BasicProjectile>();

		SpawnedPro.transform.position = LaunchPos;

		AssignProToward(LaunchTowardVec);
		
		
		SpawnedProList.Add(SpawnedPro);


		// 如果需要重新指定体积大小
		if (IfOverrideCollRadius)
		{
			SpawnedPro.AssignColliderRadius(ProCollRadius);
		}


		switch (ProRenderType)
		{
			case TypeOfProRender.OnGround:
				SpawnedPro.ChangeRenderSortIndex(0);
				break;
			
			default:
				break;
		}

		InitProByDiffWork(SpawnedPro);
	}


	// 激光发射物的额发射方式
	protected virtual void LaunchRayPro(Vector3 launchPos, Vector3 towardVec)
	{
		// 发射物预制体需要存在
		if (!TheProPre)
		{
			return;
		}


		// 发射物预制体必须为激光传播的物体
		if (!m_thePro.IsLaserRayPro)
		{
			return;
		}


		// Each pass spawns one segment and aims it with SetRay from where the previous one ended.
		// Example with CanBounce and MaxBounceTimes 2: the counter goes -1, 0, 1, giving three
		// segments, and the loop stops early if SetRay returns false.
		SpawnedPro = null;
		
		// 记录释放位置
		LaunchPos = launchPos;
		
		// 记录释放方向
		LaunchTowardVec = towardVec;


		List<Projectile.LaserRayPro> laserRayProList = new List<Projectile.LaserRayPro>();


		m_RayBouncedTime = -1; // 因为射线第一次释放需要用，如果上限是1，则不能产生反弹的radar


		
		bool bCanGenerNextJumpRay = true;

		int launchedRayIndex = 0;
		
		
		m_impactInfor.EndPosition = launchPos;
		
		m_impactInfor.NextJumpOrient = towardVec;
		
		// The first segment has no earlier impact, so it gets this fixed point as its last impact
		// center.
		m_impactInfor.LastImpactCenter = new Vector3(-1000f, -1000f, 0f);


		// 不断反弹出
		while (bCanGenerNextJumpRay && m_RayBouncedTime < MaxBounceTimes)
		{
			// 生产一个预制体
			Transform jumpedPro = ProPool.Spawn(TheProPre);

			Projectile.LaserRayPro jumpedRay = jumpedPro.GetComponent<Projectile.LaserRayPro>();


			InitProByDiffWork(jumpedRay);
			


			laserRayProList.Add(jumpedRay);

			SpawnedPro = jumpedRay;

			SpawnedProList.Add(jumpedRay);
			
			
			if (CanThroughTarget)
            {
	            SpawnedPro.CanThrough = true;
            }


			if (CanBounce)
			{
				SpawnedPro.CanBounce = true;

				SpawnedPro.AssginBounceEffect(MaxBounceTimes);
			}

			
			// 指定生成的ray预制体的数据
			jumpedRay.SetRaySizeProperty(RayMaxDistance, RayWidth, RayImageWidth, 1f);

			
			// 如果射线能够产生传播，则不断透射出去
			laserRayProList[launchedRayIndex].RayWidth = RayWidth;
			
			// The return value decides whether another segment may follow, and CurrentImpactInfor
			// is read right after to start that segment.
			bCanGenerNextJumpRay = laserRayProList[launchedRayIndex].SetRay(m_impactInfor.EndPosition,
																			m_impactInfor.NextJumpOrient,
																			m_impactInfor.LastImpactCenter);


			m_impactInfor = laserRayProList[launchedRayIndex].CurrentImpactInfor;


			// 确定头ray
			if (launchedRayIndex == 0)
			{
				// The first segment becomes the head, and every later segment is registered with
				// it.
				laserRayProList[0].AssignAsHeadRay();
			}
			// 确定接续ray
			else
			{
				laserRayProList[0].GetMyDerivedBounceRay(laserRayProList[launchedRayIndex]);
			}


			// 下一个射线预制体的为射线列表的下一位
			launchedRayIndex++;

			
			// 如果不能触发透射发射下一条，则绘制完成之后跳出循环
			if (!CanBounce)
			{
				// Without CanBounce, exactly one segment is spawned.
				break;
			}

			// 否则发射次数++
			m_RayBouncedTime++;
		}
	}
	
	
	/// <summary>
	/// For the inspector source, the stats are recomputed for every projectile; the weapon and
	/// hit-projectile sources hand over m_theWeaponToGetPro instead. The ignored avatar is assigned
	/// whichever branch runs.
	/// </summary>
	protected virtual void InitProByDiffWork(Projectile.BasicProjectile thePro)
	{
		switch (WorkType)
		{
			// 独立的发射物
			case TypeOfWork.IndieLaunchPro:
				
				switch (ProSourceType)
				{
					// 从inspector上获得数据
					case TypeOfProSource.FromPAbInspector:
                        
						UpdateProDataBySelfInspector();

						thePro.InitDataByAbAction(this);

						break;
					
					// 从武器获得发射物动作数据
					case TypeOfProSource.FromCurWeapon:
					case TypeOfProSource.FromTheOtherWeapon:
						thePro.InitWProByAbAction(m_theWeaponToGetPro, this);
						break;
					
					// 从被击中的pro动作获得数据
					case TypeOfProSource.TheHitPro:
						thePro.InitWProByAbAction(m_theWeaponToGetPro, this);
						break;
						
				}

				if (IfTriggeredByPro)
				{
					thePro.InheritOwnerFromTriggeredPro(ProWhichHitTarget);
				}
				break;
			
			
			// 产生作为buff的发射物
			case TypeOfWork.AsProLocExplosionPro:

				thePro.InitDataAsProExplosionPro(ProWhichHitTarget);
				
				break;
		}

		AssignProIgnoredAva(thePro);
	}
	

	// 设置子弹转向
	protected virtual void AssignProToward(Vector3 towardVec)
	{
		// Vector3.Angle gives an unsigned angle, so the sign comes from the cross product's z.
		// Example: right (1,0,0) toward (0,1,0) gives 90 with z = 1, so +90; toward (0,-1,0) gives
		// z = -1, so -90.
		float angle = Vector3.Angle(SpawnedPro.transform.right, towardVec);
		
		if (Vector3.Cross(SpawnedPro.transform.right, towardVec).z > 0)
		{
			SpawnedPro.transform.rotation = Quaternion.Euler(new Vector3(0, 0, SpawnedPro.transform.eulerAngles.z + angle));
		}
		else
		{
			SpawnedPro.transform.rotation = Quaternion.Euler(new Vector3(0, 0, SpawnedPro.transform.eulerAngles.z - angle));
		}
	}
	
	
	/// <summary>
	/// Moves and re-aims only SpawnedPro, the last projectile spawned.
	/// </summary>
	public virtual void ReAssignProPosAndVec(Vector3 launchPos, Vector3 towardVec)
	{
		SpawnedPro.transform.position = launchPos;
		
		AssignProToward(towardVec);
	}
	

	public virtual void AssignProIgnoredAva(Projectile.BasicProjectile pro)
	{
		pro.IgnoredAva = m_IgnoredAva;
	}


	// 触发发射物飞出的音效
	protected virtual void SpawnLaunchProSE(Vector3 pos)
	{
		AudioManager.PlaySoundEffect(LaunchProSoundEffectPre, pos);
	}
	

	// 触发发射时震屏
	protected virtual void DoCamShake()
	{
		if (ShakeCamWhenSpawn)
		{
			// 如果不是默认衰减则使用指定衰减
			if (ShakeDecay != 0.6f)
			{
				MetalMindGameManager.GMInstance.MainCamControl.DoCameraShake(Vector3.one,
		                                                                     ShakeSpeed,
		                                                                     ShakeRange,
		                                                                     ShakeTime,
		                                                                     ShakeDecay,
		                                                                     this.transform.position);
			}
			else
			{
				MetalMindGameManager.GMInstance.MainCamControl.DoCameraShake(Vector3.one,
		                                                                     ShakeSpeed,
		                                                                     ShakeRange,
		                                                                     ShakeTime,
		                                                                     this.transform.position);
			}
		}
	}



	/// <summary>
	/// Uses LaunchPos and SpawnedPro, so it must run after a launch has set them.
	/// </summary>
	protected virtual void AfterAllProLaunched()
	{
		SpawnLaunchProSE(LaunchPos);

		DoCamShake();

		// 生成搜索跟踪目标的Radar
		if (IfAutoTrack)
		{
			SpawnRadarToSearchTrackObj();
		}
	}

	#endregion
	
	
	
	
	
	
	#region 发射物跟踪相关

	/// <summary>
	/// The radar starts at SpawnedPro's position. Its events are cleared before subscribing, so
	/// handlers left over from an earlier use of the pooled radar do not stack up.
	/// </summary>
	protected void SpawnRadarToSearchTrackObj()
	{
		if (!TrackRadarPre)
		{
			return;
		}

		if (!TrackRadarPre.GetComponent<RadarDetecter>())
		{
			return;
		}


		
		SpawnedTrackRadar = GPComponentPool.Spawn(TrackRadarPre)
		                                   .GetComponent<RadarDetecter>();
		
		SpawnedTrackRadar.ClearMyEvent();
		
		// 使用此时的事件，ava触发后，需要通过此radar
		SpawnedTrackRadar.UpdateTargetEvent += RecieveSearchedTrackAva;
		
		SpawnedTrackRadar.OnSearchEndExtraEvent += DespawnMyRadar;


		SpawnedTrackRadar.transform.position = SpawnedPro.transform.position;
		
		SpawnedTrackRadar.AssignSearchData(SearchLayerM, SearchRadius, 1);

		SpawnedTrackRadar.StartSearchingTarget();
	}


	/// <summary>
	/// Only the first target in the list is used, and projectiles that already have a track target
	/// are left alone.
	/// </summary>
	protected void RecieveSearchedTrackAva(List<GameObject> targetList, List<float> disList)
	{
		if (targetList.Count == 0)
		{
			return;
		}

		for (int i = 0; i < SpawnedProList.Count; i++)
		{
			// 如果还没有跟踪的目标则给Pro添加目标
			if (SpawnedProList[i].CurTrackObj == false)
			{
				SpawnedProList[i].AssignTrackData(targetList[0].transform, TrackRotSpd, DelayTimeForTrack);
			}
		}
	}
	

	// 销毁生成跟踪目标的Radar
	protected void DespawnMyRadar(RadarDetecter radarToDespawn)
	{
		// Runs when the radar's search ends; it stops the search, then returns the radar.
		radarToDespawn.StopSearchingTarget();
		
		radarToDespawn.DespawnSelf();
	}
	
	#endregion
	
	
	
	
	#region 枚举类数据

	/// <summary>
	/// Inspector base stats, copied into the Ori* fields by GetDataOfInspector.
	/// </summary>
	[System.Serializable]
	public struct AbProData
	{
		public int ProDmg;

		public float ProSpd;

		public float ProLifeTime;

		public float ProCritChance;
        
		public float ProHitForceV;
        
		public float ProHitTime;
	}

	public enum TypeOfProSource
	{
		// 默认表示从preStore或指定配置中获取prefab仓库
		FromPAbInspector,

		// 表示从武器发射物类型行为中获得pro
		FromCurWeapon,

		// 表示从另一把武器发射物类行为中获得pro
		FromTheOtherWeapon,

        // 被TheHitPro类型Pro击中，从Pro中才获得pro
        TheHitPro
	}


	// Pro的多种作用类型
	public enum TypeOfWork
	{
		// 独立的发射物
		IndieLaunchPro,
		
		// 具有Pro作为buff时的Pro
		AsProLocExplosionPro
	}


	// 发射的类型
	public enum ProTypeOfLaunch
	{
		GeneralPro,
		LaserRayPro
	}
	

	// 计算pro伤害时的参数选择
	public enum TypeOfCalcuProp
	{
		// 由发射物拥有者选择
		ByAvaOwnerProp,
		
		// 由触发的发射物选择
		ByTriggerProjectile
	}


	/// <summary>
	/// Only OnGround changes anything, in LaunchOneGeneralPro.
	/// </summary>
	public enum TypeOfProRender
	{
		Default,

		OnGround
	}
	
	#endregion
}
