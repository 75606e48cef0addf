/*
 * Base MonoBehaviour for abilities, holding owner references, pool references and cooldown state.
 * Awake and the pool's OnSpawned callback both run InitOriginProp, which clamps OriCDTime into
 * 0..300 and copies it to CurCDTime. AssignRelativeObj resolves the owner fields from the generic
 * type and then fills the pools. UpdateValueOfCDTime rescales the cooldown by the owner's rate.
 * EnterCoolDown sets IsInCD, and Update counts time only while the game is Ongoing, until
 * FinishCoolDown clears it.
 */
using PathologicalGames;
using UnityEngine;

public class BasicAbility : MonoBehaviour
{
    public enum TotalTypeOfAbility
    {
        Passive,//技能类型
        BodyEqActiveAb,//装备的主动技能类型
        EnemyAbility,
        TrapAbility,
        WeaponFireAb,
    }

    /// <summary>
    /// 技能的持有者
    /// </summary>
    [HideInInspector]public BasicAvatar MyAvaOwner;
    /// <summary>
    /// Set for Player avatars, taken from an Automata's RelativePlayer, or taken from a weapon's or
    /// body equipment's RelativePlayer; whether it is set picks the projectile pool.
    /// </summary>
    [HideInInspector]public Player MyPlayerOwner;
    [HideInInspector]public Enemy MyEnemyOwner;
    [HideInInspector]public Weapon.BasicWeapon MyWeaponOwner;
    [HideInInspector]public BodyEquipment MyBodyEqOwner;
    [HideInInspector] public Automata MyAutomataOwner;
    [HideInInspector]public BasicTrap MyTrapOwner;
    /// <summary>
    /// The pool that spawned this instance, stored by OnSpawned.
    /// </summary>
    protected SpawnPool AbilityPool;
    
    
    /// <summary>
    /// 技能总分类
    /// </summary>
    [Tooltip("技能总类型")]public TotalTypeOfAbility AbilityTotalType;
    
    
    /// <summary>
    /// 技能参数池
    /// </summary>
    protected SpawnPool ProPool;
    /// <summary>
    /// Filled lazily by CheckAssignPools, which only writes pools that are still null.
    /// </summary>
    protected SpawnPool EffectPool;
    protected SpawnPool GizmosPool;
    protected SpawnPool AudioPool;

    /// <summary>
    /// 冷却时间属性
    /// </summary>
    [Tooltip("技能原CD时长")]public float OriCDTime;
    /// <summary>
    /// Effective cooldown, kept within CDTimeLowerLim..CDTimeUpperLim by InitOriginProp and
    /// UpdateValueOfCDTime.
    /// </summary>
    [HideInInspector]public float CurCDTime;
    protected float tempCDTime;
    [HideInInspector]public float CDTimeLowerLim;
    /// <summary>
    /// InitOriginProp resets both limits to 0 and 300 each time it runs.
    /// </summary>
    [HideInInspector] public float CDTimeUpperLim = 300;
    /// <summary>
    /// 判断技能是否处于冷却，只有在技能选择被动时，该参数才会起作用
    /// </summary>
    [HideInInspector]public bool IsInCD;

    /// <summary>
    /// 进行CD判断时的时间计数器
    /// </summary>
    protected float m_passedCDTime;
    
    
    #region SpawnPoolCallBack
    /// <summary>
    /// Reruns InitOriginProp so that an instance reused from the pool starts out of cooldown with a
    /// clamped CurCDTime.
    /// </summary>
    protected virtual void OnSpawned(SpawnPool pool)
    {
        AbilityPool = pool;
        InitOriginProp();
    }

    protected virtual void OnDespawned()
    {
        
    }

    #endregion
    
    //原生函数监听部分

    protected virtual void Awake()
    {
        // Covers instances that are placed or instantiated without going through a pool.
        InitOriginProp();
    }

    protected virtual void InitOriginProp()
    {
        IsInCD = false;
        CDTimeLowerLim = 0;
        CDTimeUpperLim = 300;
        // OriCDTime itself is overwritten, so 450 becomes 300 and -2 becomes 0.
        if (OriCDTime > CDTimeUpperLim)
        {
            OriCDTime = CDTimeUpperLim;
        }else if (OriCDTime < CDTimeLowerLim)
        {
            OriCDTime = CDTimeLowerLim;
        }
        CurCDTime = OriCDTime;
    }
    
    
    /// <summary>
    /// 关联关系构建
    /// </summary>
    public virtual void AssignRelativeObj<T>(T abOwner)
    {
        //隔离掉大部分对象
        MyAvaOwner = null;
        // Owners are chosen from the compile-time type T, not the runtime type; passing an owner
        // typed as object matches no branch below.
        MyPlayerOwner = null;
        MyBodyEqOwner = null;
        MyEnemyOwner = null;
        MyAutomataOwner = null;
        MyTrapOwner = null;


        //二级构建
        //如果传入的继承了BasicAvatar类
        if (typeof(T) == typeof(BasicAvatar) || typeof(T).IsSubclassOf((typeof(BasicAvatar))))
        {
            MyAvaOwner = abOwner as BasicAvatar;
            // A null avatar leaves every reference null, so CheckAssignPools then picks the enemy
            // projectile pool.
            if (MyAvaOwner)
            {
                switch (MyAvaOwner.ClassType)
                {
                    case BasicAvatar.TypeOfClass.Player:
                        MyPlayerOwner = MyAvaOwner.GetComponent<Player>();
                        break;
                    case BasicAvatar.TypeOfClass.Enemy:
                        MyEnemyOwner = MyAvaOwner.GetComponent<Enemy>();
                        break;
                    case BasicAvatar.TypeOfClass.Automata:
                        MyAutomataOwner = MyAvaOwner.GetComponent<Automata>();
                        // An Automata also gets its player as MyPlayerOwner, so its abilities use
                        // the player projectile pool.
                        MyPlayerOwner = MyAutomataOwner.RelativePlayer;
                        break;
                }
            }
        } 
        //如果传入的继承了Weapon.BasicWeapon
        else if (typeof(T) == typeof(Weapon.BasicWeapon) || typeof(T).IsSubclassOf(typeof(Weapon.BasicWeapon)))
        {
            MyWeaponOwner = abOwner as Weapon.BasicWeapon;
            MyAvaOwner = MyWeaponOwner.RelativePlayer;
            MyPlayerOwner = MyWeaponOwner.RelativePlayer;
        }
        //如果传入的继承了BodyEquipment
        else if (typeof(T) == typeof(BodyEquipment) || typeof(T).IsSubclassOf(typeof(BodyEquipment)))
        {
            MyBodyEqOwner = abOwner as BodyEquipment;
            MyAvaOwner = MyBodyEqOwner.RelativePlayer;
            MyPlayerOwner = MyBodyEqOwner.RelativePlayer;
        }else if (typeof(T) == typeof(BasicTrap) || typeof(T).IsSubclassOf(typeof(BasicTrap)))
        {
            // Only the trap reference is set; MyPlayerOwner stays null, which selects the enemy
            // projectile pool.
            MyTrapOwner = abOwner as BasicTrap;
        }
        // Runs after the owner is resolved because the ProPool choice depends on MyPlayerOwner.
        CheckAssignPools();
    }

    protected virtual void CheckAssignPools()
    {
        // Chosen once only; a later owner reassignment keeps whichever pool was picked first.
        if (ProPool == null)
        {
            if (MyPlayerOwner)
            {
                ProPool = MetalMindGameManager.GMInstance.PlayerProjectilePool;
            }
            else
            {
                ProPool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
            }
        }

        if (EffectPool == null)
        {
            EffectPool = MetalMindGameManager.GMInstance.EffectPool;
        }

        if (GizmosPool == null)
        {
            GizmosPool = MetalMindGameManager.GMInstance.GizmosPool;
        }

        if (AudioPool == null)
        {
            AudioPool = MetalMindGameManager.GMInstance.AudioPool;
        }
    }

    public virtual void UpdateValueOfCDTime()
    {
        // Needs MyAvaOwner set. OriCDTime 10 with rate 0.8 gives 8; with rate 40 it gives 400,
        // which clamps to 300.
        tempCDTime = OriCDTime * MyAvaOwner.GlobalPassiveAbCDRate;
        if (tempCDTime > CDTimeUpperLim)
        {
            CurCDTime = CDTimeUpperLim;
        }
        else if (tempCDTime < CDTimeLowerLim)
        {
            CurCDTime = CDTimeLowerLim;
        }
        else
        {
            CurCDTime = tempCDTime;
        }
        
    }

    /// <summary>
    /// Empty hook, like DetachFromOwner, TotalFailureAbility and SuspendAbility below; nothing in
    /// this class calls them.
    /// </summary>
    public virtual void AttachToOwner()
    {

    }

    public virtual void DetachFromOwner()
    {
        
    }

    public virtual void EnterCoolDown()
    {
        // A cooldown of 0 never sets IsInCD, so the ability stays available.
        if (CurCDTime > 0)
        {
            IsInCD = true;
        }
    }

    public virtual void FinishCoolDown()
    {
        IsInCD = false;
    }
    
    protected virtual void Start()
    {
        
    }
    
    protected virtual void Update()
    {

        // Returning here pauses cooldown counting while the game state is not Ongoing.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }
        if (IsInCD)
        {
            // Compared against CurCDTime every frame, so a cooldown lowered mid-count ends sooner.
            // With CurCDTime 1 at 60 fps, about 60 frames accumulate, then the next frame resets
            // and finishes.
            if (m_passedCDTime < CurCDTime)
            {
                m_passedCDTime += Time.deltaTime;
            }
            else
            {
                // Reset before FinishCoolDown so that the next cooldown counts from zero.
                m_passedCDTime = 0;
                FinishCoolDown();
            }
        }
    }

    public virtual void TotalFailureAbility()
    {
        
    }

    public virtual void SuspendAbility()
    {
        
    }
    
   
}
