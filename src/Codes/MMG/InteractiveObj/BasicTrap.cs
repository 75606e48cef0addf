/*
 * Base behaviour for a trap tied to a dungeon room. AssignRelativeRoom gives the room to a sibling
 * BasicBreakableTrap that has none, binds every ability in TrapAbilitiesList to this trap, then
 * calls the InitTrapData hook. EnterWork and QuitWork switch TrapState and the Animator and call
 * the StartWorkingFunc and StopWorkingFunc hooks; QuitWork also ends each trap ability first.
 * EffectedAvaList tracks the avatars being affected, and the trigger and update hooks here are
 * empty for subclasses to fill.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BasicTrap : BasicObj
{
    public enum StateOfTrap
    {
        Inactived = 0,
        Actived = 1
    }
    public enum TypeOfWorkTrigger
    {
        Auto = 0,
        TriggerOutside = 1
    }
    public Animator MyAnimator;
    public StateOfTrap TrapState;
    public TypeOfWorkTrigger WorkTriggerType;
    [Tooltip("是否需要目标对象是存活状态")]
    public bool IfNeedTargetAlive;
    [HideInInspector]
    public Projectile.BasicProjectile LaunchedProThisTime;
    [Header("陷阱部分")]
    [Tooltip("房间一激活是否就进入工作")]
    public bool IfEnterWorkOnRoomActive = true;
    public bool HasAnim = true;
    [Tooltip("陷阱技能")]
    public List<TrapAbility.BasicTrapAbility> TrapAbilitiesList = new List<TrapAbility.BasicTrapAbility>();
    public List<BasicAvatar> EffectedAvaList = new List<BasicAvatar>();
    [Tooltip("停止工作后是否关掉Animator")]
    public bool IfCloseAnimatorOnExitWork = true;

    protected override void Start()
    {
        base.Start();
    }

    public override void AssignRelativeRoom(DungeonRoom room)
    {
        base.AssignRelativeRoom(room);
        var breakableTrap = GetComponent<BasicBreakableTrap>();
        // Only fills in a room on a breakable trap that has none yet, so a room set earlier is
        // kept.
        if (breakableTrap && breakableTrap.RelativeDungRoom == null)
        {
            breakableTrap.RelativeDungRoom = room;
        }
        for (var i = 0; i < TrapAbilitiesList.Count; i++)
        {
            TrapAbilitiesList[i].AssignRelativeObj(this);
        }

        // Runs after the abilities are bound, so an override can rely on each ability already
        // pointing at this trap.
        InitTrapData();
    }

    public virtual void InitTrapData()
    {

    }

    public void ToggleAnimator(bool toggle)
    {
        if (MyAnimator == null) return;
        MyAnimator.enabled = toggle;
    }

    public void EnterWork()
    {
        // The Animator is enabled before the hook runs, and the state becomes Actived only after
        // StartWorkingFunc returns.
        ToggleAnimator(true);
        StartWorkingFunc();
        TrapState = StateOfTrap.Actived;
    }
    protected virtual void StartWorkingFunc()
    {

    }

    public virtual void StartToEffect(BasicAvatar ava)
    {
        // The despawn subscription is added only on an avatar's first entry, so a despawning
        // avatar is dropped from the list through StopEffecting.
        if (!EffectedAvaList.Contains(ava))
        {
            EffectedAvaList.Add(ava);
            ava.OnDespawnRR += StopEffecting;
        }
    }

    public virtual void StopEffecting(BasicAvatar ava)
    {
        if (EffectedAvaList.Contains(ava))
        {
            EffectedAvaList.Remove(ava);
        }
    }
    public virtual void ToggleTheTrap(bool toggle)
    {

    }
    protected virtual void FixedUpdate()
    {

    }
    protected virtual void Update()
    {
        if (TrapState != StateOfTrap.Actived) return;
    }

    /// <summary>
    /// Both checks always run and either can veto: a target passes only if it is Alive and, when it
    /// is an enemy, its Enemy component is not in the Inactive work state.
    /// </summary>
    protected virtual bool CheckTartgetCanBeEffect(BasicAvatar ba)
    {
        var ifCan = true;

        if (ba.AvatarTotalState != BasicAvatar.TotalStateOfAvatar.Alive)
        {
            ifCan = false;
        }

        if (ba.ClassType == BasicAvatar.TypeOfClass.Enemy)
        {
            var eTar = ba.GetComponent<Enemy>();
            if (eTar.BehavAvaWorkState == BehavAvatar.WorkStateOfBehavAva.Inactive)
            {
                ifCan = false;
            }
        }

        return ifCan;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {

    }

    protected virtual void OnTriggerStay(Collider other)
    {

    }

    protected virtual void OnTriggerExit(Collider other)
    {

    }

    public virtual void QuitWork()
    {
        // With IfCloseAnimatorOnExitWork off, the Animator keeps running after the trap stops.
        if (IfCloseAnimatorOnExitWork)
        {
            ToggleAnimator(false);
        }

        TrapState = StateOfTrap.Inactived;

        // Abilities are ended before StopWorkingFunc, so the subclass hook sees them already
        // finished.
        for (int i = 0; i < TrapAbilitiesList.Count; i++)
        {
            TrapAbilitiesList[i].EndTrapAb();
        }

        StopWorkingFunc();
    }
    protected virtual void StopWorkingFunc()
    {

    }
}
