/*
 * Base move action that stores the motion type and rotates the automata about Z so its up axis
 * points along a given direction.
 */
using UnityEngine;

public class BasicAutomataMoveAction : BasicAutomataAction
{
    public enum TypeOfMotion
    {
        FixedPos,
        Attendant,
        Satellite,
        Custom
    }

    [Tooltip("移动方式")]
    public TypeOfMotion MotionType;

    public bool NeedToAdjustAMTowardVec;

    protected virtual void ChangeAMTowardVec(Vector3 towardV) {
        //改变无人机的朝向为towardV
        towardV = new Vector3(towardV.x, towardV.y, 0);

        Vector3 cuTrans = RelativeAutomata.transform.up.normalized;

        // Angle is unsigned, so the sign of the cross product's z picks the turn. For example, up
        // (0,1) toward (1,0) gives 90 with z -1, and z minus 90 turns up to face right.
        float differenceAngle = Vector3.Angle(RelativeAutomata.transform.up, towardV);
        if (Vector3.Cross(RelativeAutomata.transform.up, towardV).z > 0) {
            RelativeAutomata.transform.rotation = Quaternion.Euler(new Vector3(0, 0, RelativeAutomata.transform.localEulerAngles.z + differenceAngle));
        }
        else {
            RelativeAutomata.transform.rotation = Quaternion.Euler(new Vector3(0, 0, RelativeAutomata.transform.localEulerAngles.z - differenceAngle));
        }
        cuTrans = RelativeAutomata.transform.up.normalized;
        return;
    }
}
