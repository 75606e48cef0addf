/*
 * Holds the buff and debuff prefabs and tuning values that other code reaches through the static
 * Instance, set in Awake. In Start it writes the player's burn damage-over-time defaults onto the
 * DurationBuff component of PlayerDotPrefab. UpdatePlayerDotPrefabProperty later overwrites the
 * stack limit and duration on that same component. The writes go to the prefab reference, not to a
 * live buff.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Buff Prefab基建脚本
/// 
/// 附加到管理器上
/// </summary>
public class BuffPrefabBase : MonoBehaviour
{
    public static BuffPrefabBase Instance;

    [Tooltip("通用的击退行为限制debuff Prefab")]
    public GameObject HitBackBehavLimBuffPre;
    [Tooltip("通用的不可阻挡buff Prefab")]
    public GameObject UnStoppableBuffPre;
    [Tooltip("无敌buff pre")]
    public GameObject InvincibleBuffPre;
    [Tooltip("忽视强制位移buff pre")]
    public GameObject IgnoreForceMoveBuffPre;

    [Header("玩家相关")]
    [Tooltip("非战斗状态的加速buff")]
    public GameObject OutBattleSpdBuffPre;
    [HideInInspector]
    public Buff m_SpawnedOutBattleSpdBuff;
    [Tooltip("非战斗状态加速buff影响数值")]
    public float OutBattleSpdBuffValue;
    [Tooltip("过热状态减慢武器转速debuff prefab")]
    public GameObject WRotSpdDebuffPreInOH;
    [Tooltip("过热状态 易伤debuff prefab")]
    public GameObject HurtExtraRateDebuffPreInOH;
    [Tooltip("过热降武器转速debuff值")]
    public float OHWRotDebuffValue = 0.35f;
    [Tooltip("过热状态 易伤 比率")]
    public float HurtExtraRateInOH = 0.2f;

    // 玩家灼烧Dot相关========================
    [Tooltip("玩家灼烧DotBuff Prefab")]
    public GameObject PlayerDotPrefab;

    /// <summary>
    /// 玩家灼烧Dot单跳原始伤害
    /// </summary>
    [Tooltip("玩家灼烧Dot单跳原始伤害")]
    public int PlayerFlameDotOriDmg = 10;
    /// <summary>
    /// 玩家灼烧Dot原始间隔时间
    /// </summary>
    [Tooltip("玩家灼烧Dot原始间隔时间")]
    public float PlayerFlameDotOriBTime = 1.0f;
    /// <summary>
    /// 玩家灼烧Dot原始持续时间
    /// </summary>
    [Tooltip("玩家灼烧Dot原始持续时间")]
    public float PlayerFlameDotOriDTime = 4.0f;
    /// <summary>
    /// 玩家灼烧Dot原始最大叠加层数
    /// </summary>
    [Tooltip("玩家灼烧Dot原始最大叠加层数")]
    public int PlayerDotOriSupMaxTimes = 3;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The Inspector values in these fields overwrite whatever the prefab component held, so
        // these fields are the source of the initial burn settings.
        InitPlayerDotProp();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// 初始化玩家Dot属性
    /// </summary>
    public void InitPlayerDotProp() 
    {
        // GetComponent on the prefab reference returns the prefab's own component, so these values
        // reach buffs created from it afterwards.
        DurationBuff tDeltaSc = PlayerDotPrefab.GetComponent<DurationBuff>();
        tDeltaSc.ValuePerHop = PlayerFlameDotOriDmg;
        tDeltaSc.BreakTime = PlayerFlameDotOriBTime;
        tDeltaSc.DurationTime = PlayerFlameDotOriDTime;
        tDeltaSc.SuperpositionMaxTimes = PlayerDotOriSupMaxTimes;
    }

    /// <summary>
    /// 根据参数改变玩家Dot Buff属性
    /// 注意这里要在Change完之后就要改
    /// Change前的不应该被影响
    /// </summary>
    /// <param name="maxLayers"></param>
    /// <param name="durationTime"></param>
    public void UpdatePlayerDotPrefabProperty(int maxLayers, float durationTime)
    {
        // Only the stack limit and duration change; damage per hop and interval keep what
        // InitPlayerDotProp set. A later InitPlayerDotProp call would reset both to the field
        // defaults.
        DurationBuff tDeltaSc = PlayerDotPrefab.GetComponent<DurationBuff>();
        tDeltaSc.SuperpositionMaxTimes = maxLayers;
        tDeltaSc.DurationTime = durationTime;
    }
}
