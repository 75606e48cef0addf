/*
 * Base component for pooled buffs that sit on a target avatar, work out who applied them, track
 * their own timing and stacking, and drive an optional sprite, animator and looping sound. A
 * spawned buff is set up through one ChangeBuffProperty overload, which first resolves the owner
 * from the source object's static type. InitBuff then binds it to a target, setting parent,
 * position and the StartTime/FinishTime window, and StartTheBuff activates it. EndTheBuffWork
 * marks it finished and hides its visuals. RecycleTheBuff returns it to the SpawnPool saved in
 * OnSpawned, and OnDespawned clears the owner and target references. Subclasses fill the empty
 * hooks to apply and undo their effect.
 */
using PathologicalGames;
using Pixeye.Unity;
using UnityEngine;

public class Buff : MonoBehaviour
{
    /// <summary>
    /// Captured in OnSpawned and used by RecycleTheBuff to return this instance to the pool it came
    /// from.
    /// </summary>
    protected SpawnPool m_buffPool;

    [Tooltip("BuffID")]
    public int BuffID;

    [HideInInspector]
    public GameObject SourceBuffPrefab;
    [HideInInspector]
    public Buff SourceBuffPreSc;

    [HideInInspector]
    public StateOfSpawn SpawnState;

    [HideInInspector]
    public bool CanSuperposition;

    [HideInInspector]
    public bool IfNeedCheckSuperpos;

    [HideInInspector]
    public ClassOfOwner OwnerClass;
    [HideInInspector]
    public BasicAvatar MyAvatarOwner;
    [HideInInspector]
    public Player MyPlayerOwner;
    [HideInInspector]
    public Enemy MyEnemyOwner;
    [HideInInspector]
    public BasicTrap MyTrapOwner;

    public AbActAddOneBuff MyBuffAbAct;

    
    public BasicAvatar TargetAvatar;
    [HideInInspector]
    public LimitTypeOfTargetAva TargetAvaLimitType;
    /// <summary>
    /// Filled by InitBuff only when the target's body struct is WithIndieWeapon, otherwise it stays
    /// null.
    /// </summary>
    protected AvaWithIndeWeapon TargetAvaWiw;
    protected Player TargetPlayer;
    protected Enemy TargetEnemy;

    public SpriteRenderer MySpriteRenderer;
    public Animator MyAnimator;
    
    
    [HideInInspector]
    public bool HasStarted;
    public TypeOfDuration DurationType;
    [HideInInspector]
    public bool IsFinished;
    /// <summary>
    /// Length of a ByTime buff in seconds. InitBuff sets FinishTime = StartTime + DurationTime, and
    /// OnSpawned copies it into RemainTime.
    /// </summary>
    public float DurationTime;
    [HideInInspector]
    public float StartTime;
    [HideInInspector]
    public float FinishTime;
    [HideInInspector]
    public float RemainTime;

    public TotalTypeOfBuff BuffTotalType;
    [HideInInspector]
    public TypeOfEnding EndingType;

    [Tooltip("视觉效果展现的方式")]
    public WayOfVisionEffect VisionEffectWay;
    [Tooltip("是否拥有尺寸区别的特效动画")]
    public bool IfHasSizeVE;

    [Tooltip("是否在StartTheBuff中添加BuffUI")]
    public bool SelfIcon;

    [Tooltip("是否从buff的主人获取属性值")]
    public bool IfGetPropertyFromOwner=true;
    public int SuperpositionMaxTimes=2;
    /// <summary>
    /// Current stack count: reset to 1 by the stacking overloads and by StartTheBuff, set to 0 by
    /// EndTheBuffWork.
    /// </summary>
    public int CurSuperposTimes=1;

    [Tooltip("是否可被消除")]
    public bool CanBeEliminated=true;
    
    [Foldout("音效相关", true)]
    [Tooltip("buff存在期间循环音效")]
    public GameObject LoopSFXPre;
    [Foldout("音效相关", false)]
    [HideInInspector]
    public SoundEffectObj LoopSFX;
    
    /// <summary>
    /// Offset added to the target's base sprite sortingOrder; stays 5 until
    /// ToggleMyVisionEffect(true) reads the game manager's LayersNumPerUnit.
    /// </summary>
    protected int renderSortNumPerLayer = 5;

    public enum TotalTypeOfBuff
    {
        Null,
        PropertyBuff,
        PropertyDebuff,
        HotBuff,
        DotDebuff,
        BehavLimit,
        SpecialState
    }

    public enum ClassOfOwner
    {
        Null,
        Avatar,
        Trap
    }

    public enum StateOfSpawn
    {
        NotSpawned,
        Spawned
    }

    public enum LimitTypeOfTargetAva
    {
        NoLim,
        OnlyPlayer,
        OnlyEnemy
    }

    public enum TypeOfDuration
    {
        ByTime,
        Forever
    }

    public enum TypeOfEnding
    {
        NaturalEnding,
        BeSuspended,
        None,
    }

    public enum WayOfVisionEffect
    {
        NoVisionEffect,
        ControlByAvatar,
        ControlBySelf,
    }

    /// <summary>
    /// Pool callback that resets run state so a reused instance starts fresh; visuals stay hidden
    /// until StartTheBuff.
    /// </summary>
    public virtual void OnSpawned(SpawnPool pool)
    {
        m_buffPool = pool;
        SpawnState = StateOfSpawn.Spawned;
        RemainTime = DurationTime;
        ToggleMyVisionEffect(false);
        HasStarted = false;
        IsFinished = false;
    }

    /// <summary>
    /// Drops the owner, target and source prefab references so an idle pooled instance holds none
    /// of them; OwnerClass and SourceBuffPreSc are not reset here.
    /// </summary>
    public virtual void OnDespawned()
    {
        SpawnState = StateOfSpawn.NotSpawned;
        TargetAvaLimitType = LimitTypeOfTargetAva.NoLim;
        IsFinished = false;

        ToggleMyVisionEffect(false);

        MyAvatarOwner = null;
        MyPlayerOwner = null;
        MyEnemyOwner = null;
        MyTrapOwner = null;

        TargetAvatar = null;
        TargetAvaWiw = null;
        TargetPlayer = null;
        TargetEnemy = null;
        MyBuffAbAct = null;

        IfNeedCheckSuperpos = false;

        SourceBuffPrefab = null;
    }

    /// <summary>
    /// Call before a ChangeBuffProperty overload when IfGetPropertyFromOwner is false, since the
    /// stacking overloads read SourceBuffPreSc.
    /// </summary>
    public void GetSourceBuffPrefab(GameObject buffPrefab)
    {
        SourceBuffPrefab = buffPrefab;
        SourceBuffPreSc = SourceBuffPrefab.GetComponent<Buff>();
    }

    /// <summary>
    /// Dispatches on the compile-time type T, not on the object's runtime type, so a source held in
    /// a variable typed object ends in the Null branch. Each matched branch records the owner class
    /// and the matching owner reference. Avatar owners are then split into player or enemy by
    /// GetAvaOwnerSubClass.
    /// </summary>
    public void GetBuffSourceOwner<T>(T sourceObj)
    {
        if (typeof(T) == typeof(BasicAvatar) || typeof(T).IsSubclassOf(typeof(BasicAvatar)))
        {
            OwnerClass = ClassOfOwner.Avatar;
            MyAvatarOwner = sourceObj as BasicAvatar;
            GetAvaOwnerSubClass();
        }
        else if (typeof(T) == typeof(BasicAbAction) || typeof(T).IsSubclassOf(typeof(BasicAbAction)))
        {
            BasicAbAction abActObj = sourceObj as BasicAbAction;
            // An ability action tied to a trap is owned by that trap. Otherwise its avatar owner
            // is used, and if it has none, no owner field is written.
            if (abActObj.RelativeTrap == null)
            {
                if (abActObj.MyAvaOwner)
                {
                    OwnerClass = ClassOfOwner.Avatar;
                    MyAvatarOwner = abActObj.MyAvaOwner;
                    GetAvaOwnerSubClass();
                }
            }
            else
            {
                OwnerClass = ClassOfOwner.Trap;
                MyTrapOwner = abActObj.RelativeTrap;
            }

            // Only buff-adding actions ask for a stacking check.
            if (typeof(T) == typeof(AbActAddOneBuff) || typeof(T).IsSubclassOf(typeof(AbActAddOneBuff)))
            {
                IfNeedCheckSuperpos = true;
                MyBuffAbAct = sourceObj as AbActAddOneBuff;
            }
            else
            {
                IfNeedCheckSuperpos = false;
            }
        }
        else if (typeof(T) == typeof(Equipment) || typeof(T).IsSubclassOf(typeof(Equipment)))
        {
            OwnerClass = ClassOfOwner.Avatar;
            Equipment eq = sourceObj as Equipment;
            MyAvatarOwner = eq.RelativeAvatar;
            GetAvaOwnerSubClass();
        }
        else if (typeof(T) == typeof(Projectile.BasicProjectile) || typeof(T).IsSubclassOf(typeof(Projectile.BasicProjectile)))
        {
            Projectile.BasicProjectile proj = sourceObj as Projectile.BasicProjectile;
            // Projectiles carry their own owner kind: a Trap-owned one maps to its trap, and any
            // other kind maps to RelativeAvatar.
            if (proj.OwnerType == Projectile.BasicProjectile.TypeOfOwner.Trap)
            {
                OwnerClass = ClassOfOwner.Trap;
                MyTrapOwner = proj.RelativeTrap;
            }
            else
            {
                OwnerClass = ClassOfOwner.Avatar;
                MyAvatarOwner = proj.RelativeAvatar;
                GetAvaOwnerSubClass();
            }
        }
        else if (typeof(T) == typeof(BasicTrap) || typeof(T).IsSubclassOf(typeof(BasicTrap)))
        {
            OwnerClass = ClassOfOwner.Trap;
            BasicTrap tr = sourceObj as BasicTrap;
            MyTrapOwner = tr;
        }
        else if (typeof(T) == typeof(Automata) || typeof(T).IsSubclassOf(typeof(Automata)))
        {
            OwnerClass = ClassOfOwner.Avatar;

            Automata aut = sourceObj as Automata;
            MyAvatarOwner = aut.RelativeAvatar;
            GetAvaOwnerSubClass();
        }
        else
        {
            OwnerClass = ClassOfOwner.Null;
        }
    }

    /// <summary>
    /// Needs MyAvatarOwner to be set. Class types other than Player or Enemy leave both sub-owner
    /// fields untouched.
    /// </summary>
    protected void GetAvaOwnerSubClass()
    {
        switch (MyAvatarOwner.ClassType)
        {
            case BasicAvatar.TypeOfClass.Player:
                MyPlayerOwner = MyAvatarOwner as Player;
                break;
            case BasicAvatar.TypeOfClass.Enemy:
                MyEnemyOwner = MyAvatarOwner as Enemy;
                break;
        }
    }

    /// <summary>
    /// In this overload family, the argument list picks the duration and stacking mode. This one
    /// makes the buff permanent (Forever) and non-stacking; the base ignores effectV, which
    /// subclasses store.
    /// </summary>
    public virtual void ChangeBuffProperty<T>(T sourceObj, float effectV)
    {
        GetBuffSourceOwner(sourceObj);
        CanSuperposition = false;
        DurationType = TypeOfDuration.Forever;
    }

    /// <summary>
    /// Timed and non-stacking. FinishTime is computed later in InitBuff from DurationTime, so
    /// durationTime matters only if a subclass writes it there.
    /// </summary>
    public virtual void ChangeBuffProperty<T>(T sourceObj, float effectV, float durationTime)
    {
        GetBuffSourceOwner(sourceObj);
        CanSuperposition = false;
        DurationType = TypeOfDuration.ByTime;
    }

    /// <summary>
    /// Timed and stacking, starting at one layer. The cap comes from superposMaxLayers when
    /// IfGetPropertyFromOwner is true, otherwise from the source prefab's script, and stays
    /// unchanged when no source prefab was given.
    /// </summary>
    public virtual void ChangeBuffProperty<T>(T sourceObj, float effectV, float durationTime, int superposMaxLayers)
    {
        GetBuffSourceOwner(sourceObj);
        CanSuperposition = true;
        if (IfGetPropertyFromOwner)
        {
            SuperpositionMaxTimes = superposMaxLayers;
        }
        else
        {
            if (SourceBuffPreSc)
            {
                SuperpositionMaxTimes = SourceBuffPreSc.SuperpositionMaxTimes;
            }
        }
        CurSuperposTimes = 1;
        DurationType = TypeOfDuration.ByTime;
    }

    /// <summary>
    /// Timed periodic form taking a value per hop and an interval; the stacking flags are left as
    /// they were.
    /// </summary>
    public virtual void ChangeBuffProperty<T>(T sourceObj, float valuePerHop, float breakTime, float durationTime)
    {
        GetBuffSourceOwner(sourceObj);
        DurationType = TypeOfDuration.ByTime;
    }

    /// <summary>
    /// Periodic and stacking, with the layer cap chosen as in the other stacking overload.
    /// </summary>
    public virtual void ChangeBuffProperty<T>(T sourceObj, float valuePerHop, float breakTime, float durationTime, int superposMaxLayers)
    {
        GetBuffSourceOwner(sourceObj);
        CanSuperposition = true;
        if (IfGetPropertyFromOwner)
        {
            SuperpositionMaxTimes = superposMaxLayers;
        }
        else
        {
            if (SourceBuffPreSc)
            {
                SuperpositionMaxTimes = SourceBuffPreSc.SuperpositionMaxTimes;
            }
        }
        CurSuperposTimes = 1;
        DurationType = TypeOfDuration.ByTime;
    }

    /// <summary>
    /// The behaviour-limit and special-state overloads only resolve the owner and pick Forever or
    /// ByTime; the limit or state type is left for subclasses.
    /// </summary>
    public virtual void ChangeBuffProperty<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit behavLimType)
    {
        GetBuffSourceOwner(sourceObj);
        DurationType = TypeOfDuration.Forever;
    }

    public virtual void ChangeBuffProperty<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit behavLimType,
        float durationTime)
    {
        GetBuffSourceOwner(sourceObj);
        DurationType = TypeOfDuration.ByTime;
    }

    public virtual void ChangeBuffProperty<T>(T sourceObj, SpecialStateBuff.TypeOfSpecialState ssType)
    {
        GetBuffSourceOwner(sourceObj);
        DurationType = TypeOfDuration.Forever;
    }

    public virtual void ChangeBuffProperty<T>(T sourceObj, SpecialStateBuff.TypeOfSpecialState ssType,
        float durationTime)
    {
        GetBuffSourceOwner(sourceObj);
        DurationType = TypeOfDuration.ByTime;
    }

    protected virtual void DecideTargetAvaType()
    {
    }

    /// <summary>
    /// Runs the DecideTargetAvaType hook first so a subclass can set TargetAvaLimitType before it
    /// is read. For example, OnlyEnemy with a Player target returns false, while NoLim returns true
    /// for any target.
    /// </summary>
    public virtual bool CheckTargetAvaIfRightType(BasicAvatar targetAva)
    {
        DecideTargetAvaType();

        bool theReturn = false;
        switch (TargetAvaLimitType)
        {
            case LimitTypeOfTargetAva.NoLim:
                theReturn = true;
                break;
            case LimitTypeOfTargetAva.OnlyPlayer:
                if (targetAva.ClassType == BasicAvatar.TypeOfClass.Player)
                {
                    theReturn = true;
                }

                break;
            case LimitTypeOfTargetAva.OnlyEnemy:
                if (targetAva.ClassType == BasicAvatar.TypeOfClass.Enemy)
                {
                    theReturn = true;
                }

                break;
        }

        return theReturn;
    }

    /// <summary>
    /// Binds the buff to its target and fixes its time window; call it before StartTheBuff, whose
    /// visuals read TargetAvatar. For example, DurationTime 3 at Time.time 10 gives FinishTime 13.
    /// Enemy targets also turn SelfIcon off.
    /// </summary>
    public virtual void InitBuff(BasicAvatar targetAva)
    {
        TargetAvatar = targetAva;
        if (TargetAvatar.BodyStruct == BasicAvatar.StructOfBody.WithIndieWeapon)
        {
            TargetAvaWiw = TargetAvatar.GetComponent<AvaWithIndeWeapon>();
        }

        switch (TargetAvatar.ClassType)
        {
            case BasicAvatar.TypeOfClass.Enemy:
                TargetEnemy = TargetAvatar.GetComponent<Enemy>();
                SelfIcon = false;
                break;
            case BasicAvatar.TypeOfClass.Player:
                TargetPlayer = TargetAvatar.GetComponent<Player>();
                break;
        }

        transform.parent = targetAva.MyBuffGroupParent;
        transform.position = targetAva.VEffectTrans_Center.position;
        StartTime = Time.time;
        FinishTime = StartTime + DurationTime;
    }

    /// <summary>
    /// Only ControlBySelf buffs show their visuals here; the subclass hook runs before the looping
    /// sound starts.
    /// </summary>
    public virtual void StartTheBuff()
    {
        HasStarted = true;
        CurSuperposTimes = 1;
        if (VisionEffectWay == WayOfVisionEffect.ControlBySelf)
        {
            ToggleMyVisionEffect(true);
        }
            
        ExtraFuncOnStartBuff();
        SpawnLoopSFX();
    }

    protected virtual void ExtraFuncOnStartBuff()
    {
    }

    protected void SpawnLoopSFX()
    {
        // Stops a loop left from an earlier start so a restart does not leave it playing.
        StopLoopSFX();
        if (LoopSFXPre)
        {
            LoopSFX = AudioManager.PlaySoundEffect(LoopSFXPre,transform.position);
            // The sound follows the buff object, which InitBuff parented under the target.
            LoopSFX.StartToFollowTargetObj(gameObject);
        }
    }

    protected void StopLoopSFX()
    {
        if (LoopSFX)
        {
            LoopSFX.StopAndDespawnSFX();
            LoopSFX = null;
        }
    }

    protected virtual void Update()
    {
        UpdateRenderSort();
    }

    public virtual void UpdateTargetAvaProperty()
    {
    }


    public virtual void RecoverTargetAvaProperty()
    {
    }

    /// <summary>
    /// Forever buffs keep the RemainTime set in OnSpawned.
    /// </summary>
    public virtual void CalculateCurRemainValue()
    {
        if (DurationType == TypeOfDuration.ByTime)
        {
            RemainTime = FinishTime - Time.time;
        }
    }

    /// <summary>
    /// Pushes FinishTime forward by the time already elapsed, which restores the full window
    /// counted from now. For example, StartTime 10 and FinishTime 15 refreshed at 13 become 13 and
    /// 18, leaving 5 seconds again.
    /// </summary>
    public virtual void RefreshBuff()
    {
        FinishTime += Time.time - StartTime;
        StartTime = Time.time;
    }

    /// <summary>
    /// Scales the duration and recomputes the end from the existing StartTime. For example,
    /// DurationTime 4 at rate 1.5 with StartTime 10 becomes 6, giving FinishTime 16; repeated calls
    /// compound.
    /// </summary>
    public void ReassignBuffEffectTimeByRate(float rate)
    {
        DurationTime *= rate;
        FinishTime = StartTime + DurationTime;
    }

    /// <summary>
    /// The base only overwrites the layer count and cap; DurationBuff adds the actual stacking.
    /// </summary>
    public virtual void SuperpositionByLayers(int oriLayerCount, int layersToBeSuperpos, int newMaxSupLayers)
    {
        CurSuperposTimes = oriLayerCount;
        SuperpositionMaxTimes = newMaxSupLayers;
    }

    protected virtual void ExtraFuncOnSuperpos()
    {
    }

    /// <summary>
    /// The guard turns ending a recycled buff into a no-op. endingType is unused here and is
    /// available to overrides.
    /// </summary>
    public virtual void EndTheBuffWork(TypeOfEnding endingType)
    {
        if (SpawnState == StateOfSpawn.NotSpawned)
        {
            return;
        }

        IsFinished = true;
        HasStarted = false;
        CurSuperposTimes = 0;

        ToggleMyVisionEffect(false);
    }

    /// <summary>
    /// Delegates to the target avatar with NaturalEnding. A buff with no target returns without
    /// doing anything.
    /// </summary>
    public void RemoveSelfFromTargetAva()
    {
        if (TargetAvatar == null)
        {
            return;
        }
        TargetAvatar.RemoveBuffByIns(this, TypeOfEnding.NaturalEnding);
    }

    /// <summary>
    /// Despawns only if the pool still tracks this transform, then reparents it under the game
    /// manager's buff pool and stops the loop sound.
    /// </summary>
    public void RecycleTheBuff()
    {
        if (m_buffPool.IsSpawned(transform))
        {
            m_buffPool.Despawn(transform);
        }

        SpawnState = StateOfSpawn.NotSpawned;
        transform.parent = MetalMindGameManager.GMInstance.BuffPool.transform;
        
        StopLoopSFX();
    }

    public virtual void ChangeRenderSort(int index)
    {
        MySpriteRenderer.sortingOrder = index;
    }

    /// <summary>
    /// Does nothing for NoVisionEffect buffs. When shown, the sprite is placed above the target's
    /// base sprite: base order 20 with LayersNumPerUnit 5 gives 25.
    /// </summary>
    public void ToggleMyVisionEffect(bool toggle)
    {
        if (VisionEffectWay == WayOfVisionEffect.NoVisionEffect)
        {
            return;
        }

        if (MySpriteRenderer)
        {
            MySpriteRenderer.gameObject.SetActive(toggle);

            if (toggle && TargetAvatar)
            {
                renderSortNumPerLayer = MetalMindGameManager.GMInstance.LayersNumPerUnit;
                MySpriteRenderer.sortingOrder = TargetAvatar.BaseSprite.sortingOrder + renderSortNumPerLayer;
            }
        }

        if (MyAnimator)
        {
            MyAnimator.enabled = toggle;
        }

        // When hiding, the animator was just disabled, so isActiveAndEnabled is false; the size
        // bool is therefore only written when showing.
        if (IfHasSizeVE && MyAnimator.isActiveAndEnabled && TargetAvatar)
        {
            switch (TargetAvatar.AvatarSize)
            {
                case BasicAvatar.SizeOfAvatar.Small:
                    MyAnimator.SetBool("Small", toggle);
                    break;
                case BasicAvatar.SizeOfAvatar.Middle:
                    MyAnimator.SetBool("Middle", toggle);
                    break;
                case BasicAvatar.SizeOfAvatar.Large:
                    MyAnimator.SetBool("Large", toggle);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs every frame so the sprite stays above the target as the target's own sorting order
    /// changes.
    /// </summary>
    protected virtual void UpdateRenderSort()
    {
        if (VisionEffectWay == WayOfVisionEffect.NoVisionEffect)
        {
            return;
        }

        if (HasStarted && MySpriteRenderer)
        {
            MySpriteRenderer.sortingOrder = TargetAvatar.BaseSprite.sortingOrder + renderSortNumPerLayer;
        }
    }
}
