/*
 * Moves the automata in a straight line toward a point at MoveSpeed, re-reading the point from
 * AssignedTarget on each update when one is set. The action registers with the manager in
 * OnInitFunction when WorkOnInit is set, and in OnExecute otherwise. Pause removes the
 * registration and continue re-adds it. Once the automata is within MaxDisBTTarget, OnNearTarget
 * ends the move by default, which unregisters it and clears AssignedTarget.
 */
using UnityEngine;

public class AmMoveAction_LineToTarget : BasicAutomataMoveAction
{
    //直线移动速度
    [Tooltip("移动速度")]
    public float MoveSpeed;

    [HideInInspector]
    public Vector3 ToTargetDir;

    [Tooltip("直线飞行的目标Transform")]
    public Transform AssignedTarget;
    [Tooltip("直线飞行的目标点位")]
    public Vector3 TargePos;
   
    [Tooltip("触发完成行为的与目标最大距离")]
    public float MaxDisBTTarget;

    public  override void OnInitFunction()
    {
        if (WorkOnInit)
        {
            RelativeAutomata.GetManager().AddUpdatingAct(this);
        }
    }

    public override void OnUpdateFunction( float deltaTime)
    {
        if(AssignedTarget)
        {
            TargePos = AssignedTarget.transform.position;
        }
        ToTargetDir = (TargePos - RelativeAutomata.transform.position).normalized;
        // A speed of 4 at delta 0.02 moves 0.08 units per frame. Arrival is only detected when a
        // step lands within MaxDisBTTarget.
        RelativeAutomata.transform.position += MoveSpeed * deltaTime * ToTargetDir;
        CheckDistance(MaxDisBTTarget);

    }

    protected virtual void CheckDistance(float targetDistance)
    {
        float distance = Vector3.Distance(RelativeAutomata.transform.position, TargePos);
        if (distance <= targetDistance)
        {
            OnNearTarget();
        }
    }

    public override void OnEndFunction()
    {
        if(AssignedTarget)
        {
            AssignedTarget = null;
        }

        RelativeAutomata.GetManager().RemoveUpdatingAct(this);

    }

    public override void OnContinueWork()
    {
        RelativeAutomata.GetManager().AddUpdatingAct(this);
    }

    public override void OnPauseWork()
    {
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);
    }

    public override void OnExecute()
    {
        if (!WorkOnInit)
        {
            RelativeAutomata.GetManager().AddUpdatingAct(this);
        }
    }

    public virtual void OnNearTarget()
    {
        OnEndFunction();
    }

}
