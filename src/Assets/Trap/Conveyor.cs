/*
 * Conveyor trap that pushes avatars in one fixed direction while it is active. InitTrapData turns
 * the inspector's ForceDir into a unit vector and clears the tracked list. Trigger enter and exit
 * add and drop avatars that pass CheckTartgetCanBeEffect. Each FixedUpdate then pushes every
 * avatar in the base EffectedAvaList along ForceVec at MoveVelocity.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 传送带陷阱
/// </summary>
public class Conveyor : BasicTrap
{
    [Header("传送带相关")]
    [Tooltip("作用方向")]
    public DirOfForce ForceDir;
    /// <summary>
    /// This is the unit vector actually used for pushing, taken from ForceDir or ChangeConveyorDir.
    /// </summary>
    protected Vector3 ForceVec;

    [Tooltip("传送速度")]
    public float MoveVelocity;

    public enum DirOfForce
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// Pairs an avatar with a slow buff so FindAvaToRemoveBuff can later remove that exact buff
    /// instance.
    /// </summary>
    protected struct EffectedAvaStruct
    {
        public BasicAvatar Ava;
        public Buff SlowBuff;
    }
    protected List<EffectedAvaStruct> ConveyorEffectedObjList = new List<EffectedAvaStruct>();

    protected override void OnSpawned()
    {
        base.OnSpawned();

        // Clears HasAnim each time the conveyor is spawned.
        HasAnim = false; //传送带根本没动画好嘛？
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void InitTrapData()
    {
        base.InitTrapData();

        switch (ForceDir)
        {
            case DirOfForce.Up:
                ForceVec = Vector3.up;
                break;
            case DirOfForce.Down:
                ForceVec = Vector3.down;
                break;
            case DirOfForce.Left:
                ForceVec = Vector3.left;
                break;
            case DirOfForce.Right:
                ForceVec = Vector3.right;
                break;
        }

        // Clearing here drops entries left from an earlier use of a pooled instance.
        ConveyorEffectedObjList.Clear();
    }

    /// <summary>
    /// Changes only ForceVec, not ForceDir, so a later InitTrapData call sets the direction back to
    /// the inspector value.
    /// </summary>
    public void ChangeConveyorDir(DirOfForce dir)
    {
        switch (dir)
        {
            case DirOfForce.Up:
                ForceVec = Vector3.up;
                break;
            case DirOfForce.Down:
                ForceVec = Vector3.down;
                break;
            case DirOfForce.Left:
                ForceVec = Vector3.left;
                break;
            case DirOfForce.Right:
                ForceVec = Vector3.right;
                break;
        }
    }

    public override void StartToEffect(BasicAvatar ava)
    {
        base.StartToEffect(ava);
    }

    public override void StopEffecting(BasicAvatar ava)
    {
        base.StopEffecting(ava);

        // Removes only the first entry for this avatar and returns. If the avatar entered twice,
        // one entry stays in the list.
        for (int i = 0; i < ConveyorEffectedObjList.Count; i++)
        {
            if (ConveyorEffectedObjList[i].Ava == ava)
            {
                ConveyorEffectedObjList.Remove(ConveyorEffectedObjList[i]);
                return;
            }
        }
    }

    protected override bool CheckTartgetCanBeEffect(BasicAvatar ba)
    {
        bool ToBeEffect = true;
        // Avatars marked IgnoreForceMovement are never pushed, whatever the base check says.
        if (ba.IgnoreForceMovement)
        {
            ToBeEffect = false;
        }

        return ToBeEffect && base.CheckTartgetCanBeEffect(ba);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (other.gameObject.layer == 19)
        {
            BasicAvatar ba = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
            if (!CheckTartgetCanBeEffect(ba))
            {
                return;
            }

            // StartToEffect runs before the list entry is added. The entry's SlowBuff is left at
            // its default here.
            StartToEffect(ba);
            var tmpStruct = new EffectedAvaStruct();
            tmpStruct.Ava = ba;
            ConveyorEffectedObjList.Add(tmpStruct);
        }
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (other.gameObject.layer == 19)
        {
            BasicAvatar ba = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
            StopEffecting(ba);
        }
    }

    public void FindAvaToRemoveBuff(BasicAvatar ba)
    {
        for (int i = 0; i < ConveyorEffectedObjList.Count; i++)
        {
            if (ConveyorEffectedObjList[i].Ava == ba)
            {
                // Every entry for this avatar has its buff removed with the BeSuspended ending,
                // not just the first one.
                ConveyorEffectedObjList[i].Ava.RemoveBuffByIns(ConveyorEffectedObjList[i].SlowBuff, Buff.TypeOfEnding.BeSuspended);
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        //效果实现
        if (TrapState != StateOfTrap.Actived)
        {
            // Pushing happens only in the Actived state. In any other state the trigger
            // bookkeeping goes on, but nothing moves.
            return;
        }

        // Runs every physics step, so each avatar's forced movement is renewed as long as it stays
        // listed.
        for (int i = 0; i < EffectedAvaList.Count; i++)
        {
            //技能行为，涉及到移动均是逐帧检测的。
            EffectedAvaList[i].BeForcedKeepMoving(ForceVec, MoveVelocity);
        }
    }
}
