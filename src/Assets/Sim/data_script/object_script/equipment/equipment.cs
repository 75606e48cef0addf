/*
 * Manages one piece of equipment that can be attached to a player-controlled owner, along with its
 * visuals. It keeps references to the owner, its sprite, its animator and its collider, plus the
 * spawn pools it borrows from the game manager. It switches a trail effect on and off as the owner
 * moves. It runs two kinds of colour animation on the sprite renderer: a red/white blink loop and
 * timed alpha fades. Both hide paths and both show paths report completion back to the owning
 * Player. It also tracks projectiles that are made to follow this equipment, so those links can be
 * dropped together on unload.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using DG.Tweening;
using Pixeye.Unity;
using Defination;
using UnityEngine.UI;
/// <summary>
/// struct of Equipment
/// </summary>
public partial class Equipment : BasicObj
{
    // ------- property ---------
    [Header("Equipment")]
    /// <summary>
    /// owner
    /// </summary>
    public GameObject Owner;
    /// <summary>
    /// Filled from the owner object by GetMyOwner or BeEquipedWhenInit. Every trigger method except
    /// the dissipate-heat, weapon-charge and total-failure ones returns early unless this avatar's
    /// SpawnState is Spawned.
    /// </summary>
    [HideInInspector]
    public AvaWithIndeWeapon RelativeAvatar;
    /// <summary>
    /// Receives the show/hide completion events and the Mass added in OnBeEquiped. It is also the
    /// parent source for instantiated local trigger passives, so it must be set before any of those
    /// are activated.
    /// </summary>
    [HideInInspector]
    public Player RelativePlayer;
    [HideInInspector]
    public GameObject RelativeSimpleDataBox;
    /// <summary>
    /// 装备ID，唯一
    /// </summary>
    [Tooltip("装备ID（唯一）")]
    public int EquipmentID = 0;
    /// <summary>
    /// Parsed by InitData from column 3 of the data row fetched by EquipmentID. QualityIndex comes
    /// from column 4 and Mass from column 5. When EquipmentID is 0 none of them are parsed, so they
    /// keep their current values.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// 装备类型
    /// </summary>
    public int GenreIndex;
    [HideInInspector]
    /// <summary>
    /// 装备品质
    /// </summary>
    public int QualityIndex;
    [HideInInspector]
    /// <summary>
    /// 装备重量
    /// </summary>
    public int Mass;
    /// <summary>
    /// Taken from column 2 of the description row. StoryInfo and AbilityInfo come from columns 3
    /// and 4 of the same row.
    /// </summary>
    [HideInInspector]
    /// <summary>
    /// 装备名称
    /// </summary>
    public string EquipmentName;
    /// <summary>
    /// 故事
    /// </summary>
    protected string StoryInfo;
    /// <summary>
    /// 效果简述
    /// </summary>
    protected string AbilityInfo;
    /// <summary>
    /// 拥有某个数值的描述
    /// </summary>
    protected string AbUpgradeInfo01, AbUpgradeInfo02;

    /// <summary>
    /// RepairEquipment raises this flag and resets HasRepairedTime to 0 in the same call.
    /// </summary>
    [HideInInspector]
    public bool IsRepairing = false;
    //修理量
    [HideInInspector]
    public float HasRepairedTime = 0;

    /// <summary>
    /// 动画控制器
    /// </summary>
    public Animator EquipmentAnim;
    /// <summary>
    /// Refreshed from animator layer 0 on every Update, but only while TotalState is not Locked and
    /// the animator is active and enabled. Otherwise it keeps its last value.
    /// </summary>
    [HideInInspector]
    public AnimatorStateInfo AnimStateInfo;

    /// <summary>
    /// OnSpawned reads both the SpriteRenderer and the SpriteCustomRender from this object, so it
    /// has to carry both components. BeHidden, BeEquipedWhenInit and OnBeEquiped toggle this
    /// object's active state.
    /// </summary>
    public GameObject MySprite;

    [HideInInspector]
    public SpriteRenderer MySpriteRender;
    /// <summary>
    /// default render
    /// </summary>
    protected SpriteCustomRender SpriteCR;

    /// <summary>
    /// 碰撞盒
    /// </summary>
    protected BoxCollider ECollider;

    /// <summary>
    /// 装备的类型（武器或动力等）
    /// </summary>
    public EquipmentType TypeOfEquipment;

    /// <summary>
    /// 装备的总体状态，包括锁定、开启、关闭，
    /// </summary>
    public EquipmentState TotalState = EquipmentState.Locked;
    /// <summary>
    /// Enumm of total equipment state
    /// </summary>
    public enum EquipmentState
    {
        /// <summary>
        /// OnSpawned, BeHidden and OnBeUnloaded all set Locked. While Locked, Update skips
        /// refreshing the animator state.
        /// </summary>
        Locked, Active, InActive
    }


    /// <summary>
    /// 装备的类型
    /// </summary>
    public enum EquipmentType
    {
        /// <summary>
        /// Core is the one value for which SetAnimToLocked and SetAnimToIdle touch no animator
        /// parameter.
        /// </summary>
        Null, Weapon, Armor, Engine, Core
    }

    /// <summary>
    /// True between OnEnterMachineLab and OnLeaveMachineLab.
    /// </summary>
    [HideInInspector]
    public bool IfInMachineLabProcess = false;

    /// <summary>
    /// 关于所有武器的数据，以字典形式存储
    /// (用武器ID来检索）
    /// </summary>
    protected string[] m_DataByID;
    // ------- from game manager ---------
    #region pool declear
    /// <summary>
    /// Buff浮现效果的Pool
    /// </summary>
    [HideInInspector]
    public SpawnPool m_BuffPool;

    /// <summary>
    /// This pool and the other pools in this region are copied from the game manager in
    /// AssignCurPools, called during OnSpawned. Until then they stay null; SpawnEffectAtPos returns
    /// null in that case.
    /// </summary>
    [HideInInspector]
    public SpawnPool m_ProjectilePool;
    [HideInInspector]
    public SpawnPool m_AttendantPool;
    [HideInInspector]
    public SpawnPool m_EffectPool;
    [HideInInspector]
    public SpawnPool m_GizmosPool;
    [HideInInspector]
    public SpawnPool m_AbPool;

    [HideInInspector]
    public SpawnPool m_AudioPool;
    #endregion
    /// <summary>
    /// 所携带的技能预制体集合
    /// </summary>
    [Tooltip("所携带被动的Prefab")]
    public List<GameObject> MyPAbPreGroup;
    /// <summary>
    /// 预设在装备预制体身上的被动集合
    /// 是run-time的引用
    /// </summary>
    [Tooltip("本装备预制体上绑定的被动(不实例化)")]
    public List<BasicPassiveAbility> MyPrefabBindPAbList;

    /// <summary>
    /// Opens the inspector foldout group. IfStopTrailOnStopMoving closes it further down.
    /// </summary>
    [Foldout("特效相关", true)]
    /// <summary>
    /// 自带的尾迹特效
    /// </summary>
    [Tooltip("自带的尾迹特效")]
    public EffectAnimObj TrailParticle;

    /// <summary>
    /// 装备的int的数值变得红色
    /// </summary>
    public Tweener SpritePositiveTw;
    /// <summary>
    /// 装备的int的数值变回来
    /// </summary>
    public Tweener SpriteNegativeTw;

    /// <summary>
    /// Length of each half of the red/white blink loop. At 0.3 the sprite reaches red after 0.3 s
    /// and white again after 0.6 s, and the cycle then repeats. InitData sets it back to 0.3.
    /// </summary>
    protected float m_TwinkleBreakTime = 0.3f;

    /// <summary>
    /// Holds the single alpha fade currently running. Every show and hide path kills it before
    /// starting or forcing a new colour, so two fades never drive the renderer colour at the same
    /// time.
    /// </summary>
    protected Tween SpriteAlpha;

    //--------function---------
    /// <summary>
    /// 全局长期被动列表
    /// </summary>
    public List<BasicPassiveAbility> AllGlobalLTWPAbList = new List<BasicPassiveAbility>();
    /// <summary>
    /// 局部长期被动列表
    /// </summary>
    public List<BasicPassiveAbility> AllLocalLTWPAbList = new List<BasicPassiveAbility>();
    /// <summary>
    /// 本装备全局触发型被动列表
    /// </summary>
    protected List<BasicPassiveAbility> AllMyGlobalPAbList = new List<BasicPassiveAbility>();
    /// <summary>
    /// 局部触发型被动列表（总）
    /// </summary>
    public List<BasicPassiveAbility> AllLocalTPAbList = new List<BasicPassiveAbility>();


    /// <summary>
    /// 当敌人受击时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnAtkLocPAbList = new List<BasicPassiveAbility>();
    /// <summary>
    /// 当己方受击时（投射物），可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnProHitAvaLocPAbList = new List<BasicPassiveAbility>();


    /// <summary>
    /// 当己方击中敌人时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnProHitAandOPAbList = new List<BasicPassiveAbility>();
    /// <summary>
    /// 当己方弹药回收时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnProRecyclePAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当击杀敌人时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnKillEnermyLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当造成伤害时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnDmgEnemyLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当武器收回时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnStoreWeaponLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当武器被打开时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnOpenWeaponLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当武器进入过热时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnEnterOverHeatLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当过热减散时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnDissHeatLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当武器进入最终过热时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnLastOverHeatLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 当武器长期开火时，可触发的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnKeepFireLocPAbList = new List<BasicPassiveAbility>();

    /// <summary>
    /// 武器蓄力时的局部技能列表
    /// </summary>
    protected List<BasicPassiveAbility> OnWeaponChargeLocPAbList = new List<BasicPassiveAbility>();


    //--- state action---
    [Tooltip("停止移动时是否关闭尾迹")]
    [Foldout("特效相关", false)]
    public bool IfStopTrailOnStopMoving = true;

    /// <summary>
    /// 关于本装备和所召唤的弹药之间的联系
    /// </summary>
    protected Dictionary<Projectile.BasicProjectile, Transform> FollowGearProDict = new Dictionary<Projectile.BasicProjectile, Transform>();
    #region face of event
    /// <summary>
    /// 播放尾迹
    /// </summary>
    public virtual void PlayTrailEffect()
    {
        // The trail is optional; with none assigned, both trail methods do nothing.
        if (TrailParticle)
        {
            TrailParticle.PlayMyParticle();
        }
    }
    /// <summary>
    /// 关闭尾迹
    /// </summary>
    public virtual void StopTrailEffect()
    {
        if (TrailParticle)
        {
            TrailParticle.StopMyParticle();
        }
    }
    /// <summary>
    /// 开始移动
    /// </summary>
    public virtual void OnPlayerStartMoving()
    {
        // This flag gates starting the trail as well as stopping it. When it is false, movement
        // changes leave the trail as it is.
        if (IfStopTrailOnStopMoving)
        {
            PlayTrailEffect();
        }
    }
    /// <summary>
    /// 停止移动
    /// </summary>
    public virtual void OnPlayerStopMoving()
    {
        if (IfStopTrailOnStopMoving)
        {
            StopTrailEffect();
        }
    }

    /// <summary>
    /// 当Avatar死亡
    /// </summary>
    public virtual void BeHidden(int actionType)
    {
        // Locking the equipment also stops its animator-state refresh in Update. The collider is
        // closed through OpenCollider, which does nothing if no collider was found.
        TotalState = EquipmentState.Locked;
        MySprite.SetActive(false);
        OpenCollider(false);
        switch (actionType)
        {
            case 1:
                break;
            case 2:
                break;
            case 3:
                break;
        }
    }
    #endregion
    #region turning color
    public void SpritePositiveTurn()
    {
        // Each tween's OnComplete starts the opposite tween, so red and white keep alternating
        // indefinitely. Only ClearSpriteColorAnim stops the loop.
        SpritePositiveTw = MySpriteRender.DOColor(new Color32(255, 0, 0, 255), m_TwinkleBreakTime).OnComplete(() =>
        {
            SpriteNegativeTurn();
        });
    }
    public void SpriteNegativeTurn()
    {
        SpriteNegativeTw = MySpriteRender.DOColor(new Color32(255, 255, 255, 255), m_TwinkleBreakTime).OnComplete(() =>
        {
            SpritePositiveTurn();
        });
    }
    /// <summary>
    /// 清除颜色动画
    /// </summary>
    public void ClearSpriteColorAnim()
    {
        // The tweens are paused rather than killed, and the colour is then forced back to opaque
        // white. Without that reset the sprite would stay at whatever tint the loop had reached.
        SpritePositiveTw.Pause();
        SpriteNegativeTw.Pause();
        MySpriteRender.color = new Color32(255, 255, 255, 255);
    }
    #endregion

    #region render flash
    /// <summary>
    /// 受击时闪红光
    /// </summary>
    public virtual void ColorFlashOnHited()
    {
        // Each flash method below hands its work to the SpriteCustomRender found on MySprite in
        // OnSpawned.
        SpriteCR.Z_StartFlashColorByHitted();
    }
    /// <summary>
    /// 开关关机闪
    /// </summary>
    /// <param name="toggle"></param>
    public virtual void ToggleShutdownFlash(bool toggle)
    {
        if (toggle)
        {
            SpriteCR.Z_StartContinueShutDownFlash();
        }
        else
        {
            SpriteCR.Z_StopShutDownFlash();
        }
    }
    /// <summary>
    /// 开关过载闪烁
    /// </summary>
    /// <param name="toggle"></param>
    public virtual void ToggleUnstoppableFlash(bool toggle)
    {
        if (toggle)
        {
            SpriteCR.Z_StartUnstoppableOLFlash();
        }
        else
        {
            SpriteCR.Z_StopUnstoppableOLFlash();
        }
    }
    public virtual void StartPureColorKeepFlash(Color c)
    {
        SpriteCR.Z_StartKeepPureColorFlashing(c);
    }
    public virtual void StopPureColorKeepFlash()
    {
        SpriteCR.Z_StopPureColorFlashing();
    }
    #endregion

    #region on show and hide
    /// <summary>
    /// 隐藏装备
    /// </summary>
    public virtual void HideEquip()
    {
        // The instant hide first stops the blink loop and any fade, then disables the renderer. It
        // fires the hide-complete event straight away, in the same call.
        ClearSpriteColorAnim();
        if (SpriteAlpha != null)
        {
            SpriteAlpha.Kill(false);
            SpriteAlpha = null;
        }
        MySpriteRender.enabled = false;
        RelativePlayer.TriggerOnHideCompleteEvent();
        StopTrailEffect();
    }
    /// <summary>
    /// 展示装备
    /// </summary>
    public virtual void ShowEquip()
    {
        // Forcing visible white overrides any partial alpha left by an interrupted fade. The
        // show-complete event fires immediately.
        MySpriteRender.enabled = true;
        if (SpriteAlpha != null)
        {
            SpriteAlpha.Kill(false);
        }
        MySpriteRender.color = ConstValue.Color_VisibleWhite;
        RelativePlayer.TriggerOnShowCompleteEvent();
        PlayTrailEffect();
    }
    /// <summary>
    /// 花费一定时间隐藏
    /// </summary>
    /// <param name="time"></param>
    public virtual void HideEquip(float time)
    {
        // The timed hide fades colour to ConstValue.Color_InvisibleWhite over the given time. The
        // hide-complete event fires only from the fade's OnComplete. A fade killed with
        // Kill(false) never runs its OnComplete, so an interrupted hide never reports completion.
        StopTrailEffect();
        //防止闪烁颜色动作干扰
        ClearSpriteColorAnim();
        if (SpriteAlpha != null)
        {
            SpriteAlpha.Kill(false);
        }
        SpriteAlpha = MySpriteRender.DOColor(ConstValue.Color_InvisibleWhite, time).OnComplete(() =>
        {
            SpriteAlpha = null;
            RelativePlayer.TriggerOnHideCompleteEvent();
        });
    }
    /// <summary>
    /// 花费一定时间展示
    /// </summary>
    /// <param name="time"></param>
    public virtual void ShowEquip(float time)
    {
        PlayTrailEffect();
        MySpriteRender.enabled = true;
        // Alpha is reset to 0 first, so the fade always runs the full range from transparent to
        // opaque. With time 0.5, for example, the sprite is fully visible and the show event fires
        // after 0.5 s.
        MySpriteRender.color = new Color(1f, 1f, 1f, 0f);
        if (SpriteAlpha != null)
        {
            SpriteAlpha.Kill(false);
        }
        SpriteAlpha = MySpriteRender.DOColor(ConstValue.Color_VisibleWhite, time).OnComplete(() =>
        {
            RelativePlayer.TriggerOnShowCompleteEvent();
            SpriteAlpha = null;
        });
    }
    #endregion

    #region about spawned projectile
    public void OnMySpawnedProEndLife(Projectile.BasicProjectile pro)
    {
        // Called when a projectile spawned by this equipment ends its life. It removes that
        // projectile's follow link.
        RemoveMyFollowPro(pro);
    }
    public void RemoveAllRelationWithMySpawnedPro()
    {
        FollowGearProDict.Clear();
    }
    /// <summary>
    /// Duplicates are ignored, so the follow, facing and render-order sync are set up only once per
    /// projectile. The render sort is synced to cover this equipment.
    /// </summary>
    public void AddMyFollowPro(Projectile.BasicProjectile pro, Transform followPos)
    {
        if (!FollowGearProDict.ContainsKey(pro))
        {
            FollowGearProDict.Add(pro, followPos);
            pro.StartFollowTargetTrans(followPos);
            pro.StartSyncTowardWithATrans(followPos);
            pro.SyncRenderSortWithTargetObj(this, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
        }
    }
    public void RemoveMyFollowPro(Projectile.BasicProjectile pro)
    {
        // Removing an unknown projectile does nothing.
        if (FollowGearProDict.ContainsKey(pro))
        {
            FollowGearProDict.Remove(pro);
        }
    }
    #endregion


    #region UI
    /// <summary>
    /// Selects the sorting order SpawnEffectAtPos gives a spawned effect.
    /// </summary>
    public enum TypeOfEffectRenderSort
    {
        /// <summary>
        /// 断层大于装备本身
        /// </summary>
        CoverE,
        /// <summary>
        /// 显示在所有相物体前
        /// </summary>
        AtTop,
        /// <summary>
        /// 显示在相关物体后
        /// </summary>
        AtBottom,
        /// <summary>
        /// 断层小于装备本身
        /// </summary>
        UnderE,

    }
    /// <summary>
    /// Passed to OnBeEquiped and OnBeUnloaded; neither base implementation reads it.
    /// </summary>
    public enum TypeOfEquipInstall
    {
        Normal, ByMechanical
    }
    /// <summary>
    /// UI显示的数据，装入list之前的约定
    /// </summary>
    public virtual void PackageDataForUI()
    {

    }
    #endregion
}
