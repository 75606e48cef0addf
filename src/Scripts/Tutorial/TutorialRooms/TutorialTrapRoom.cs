/*
 * Runs the tutorial laser trap. StartRayTrap places the trap at StartPos and switches it on, and
 * after WaitTimeBeforeMove, Update pushes it toward EndPos at a rising, capped speed. StopRayTrap
 * switches it off and tweens it back to StartPos. Both first call StopMoveProcess, which cancels a
 * pending start delay, the sweep and any stored return tween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TutorialTrapRoom : BasicTutorialRoom
{
    [Header("教程陷阱房")]
    [Tooltip("玩家入场位置")]
    public Transform PlayerStartPos;

    [Tooltip("")]
    public BasicTrap MyRayTrap;
    /// <summary>
    /// True only while the sweep runs; Update moves the trap only then.
    /// </summary>
    protected bool RayTrapMoveFlag;

    [Tooltip("起点")]
    public Transform StartPos;
    [Tooltip("终点")]
    public Transform EndPos;
    [Tooltip("TrailObj")]
    public GameObject TrapTrail;

    [Tooltip("激光陷阱开始移动前时间")]
    public float WaitTimeBeforeMove = 0.5f;

    [Tooltip("激光初始速度")]
    public float TrapMoveOriSpd = 4.0f;
    [Tooltip("激光最大速度")]
    public float TrapMoveMaxSpd = 10.0f;
    [Tooltip("激光移动加速度")]
    public float TrapMoveAcce = 2.6f;
    protected float TrapCurSpd = 0.0f;
    protected Vector3 TrapMoveVec = Vector3.right;

    [Tooltip("激光陷阱返回时间")]
    public float TrapBackTime = 4.0f;

    protected Tweener TrapMoveTw;
    protected Coroutine StartTrapMoveCoro;

    public override void InitRoomData()
    {
        base.InitRoomData();

        TutorialManager.TutorialMngIns.AssignMyTrapRoom(this);

    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();

        SetRoomAllDoorsClosed();
    }


    protected override void Update()
    {
        base.Update();

        if(RayTrapMoveFlag)
        {
            TrapMovingToEndPos();
        }
        
    }

    /// <summary>
    /// 开始激光陷阱
    /// </summary>
    public void StartRayTrap()
    {
        StopMoveProcess();
        MyRayTrap.transform.position = StartPos.position;
        MyRayTrap.EnterWork();
        StartTrapMoveCoro = StartCoroutine(DelayMoveTrap());
    }

    private IEnumerator DelayMoveTrap()
    {
        RayTrapMoveFlag = false;
        yield return new WaitForSeconds(WaitTimeBeforeMove);
        // Direction and starting speed are set only after the delay, so the trap sits still at
        // StartPos until then.
        TrapMoveVec = (EndPos.position - StartPos.position).normalized;
        TrapCurSpd = TrapMoveOriSpd;
        RayTrapMoveFlag = true;
        TrapTrail.SetActive(true);
    }

    protected void TrapMovingToEndPos()
    {
        // Speed grows by TrapMoveAcce per second up to TrapMoveMaxSpd; with the defaults 4, 2.6
        // and 10 it peaks after about 2.3 seconds.
        TrapCurSpd += TrapMoveAcce * Time.deltaTime;
        if (TrapCurSpd > TrapMoveMaxSpd) TrapCurSpd = TrapMoveMaxSpd;

        MyRayTrap.transform.position += TrapMoveVec * TrapCurSpd * Time.deltaTime;

        // The sweep stops once the trap reaches or passes EndPos on the x axis, or comes within
        // 0.5 units of it.
        if ((EndPos.position - MyRayTrap.transform.position).x <= 0)
            RayTrapMoveFlag = false;

        float dis = Vector3.Distance(MyRayTrap.transform.position, EndPos.position);
        if (dis <= 0.5f)
            RayTrapMoveFlag = false;
    }

    /// <summary>
    /// 关闭激光陷阱
    /// </summary>
    public void StopRayTrap()
    {
        // Runs the third action of the trap's first ability before the trap quits work, so that
        // list needs at least three actions.
        MyRayTrap.TrapAbilitiesList[0].TrapActions[2].ReadyToExeAction();
        MyRayTrap.QuitWork();
        StopMoveProcess();
        StartCoroutine(DelayBackToStartPos());
        TrapTrail.SetActive(false);
    }

    private IEnumerator DelayBackToStartPos()
    {
        yield return new WaitForSeconds(WaitTimeBeforeMove);
        TrapMoveTw = MyRayTrap.transform.DOMove(StartPos.position, TrapBackTime);
    }
    private void StopMoveProcess()
    {
        RayTrapMoveFlag = false;
        TrapCurSpd = TrapMoveOriSpd;

        if (StartTrapMoveCoro != null)
        {
            StopCoroutine(StartTrapMoveCoro);
            StartTrapMoveCoro = null;
        }

        if (TrapMoveTw != null)
        {
            TrapMoveTw.Kill();
            TrapMoveTw = null;
        }
    }
}
