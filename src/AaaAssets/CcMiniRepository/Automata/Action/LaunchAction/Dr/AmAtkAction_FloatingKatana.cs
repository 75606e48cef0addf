/*
 * Launch action that places each projectile around the player. It picks a random whole-degree
 * angle from -180 to 179 and a distance of 0.9 to 1.8 units, then aims the projectile outward
 * along that direction.
 */
using UnityEngine;

public class AmAtkAction_FloatingKatana : AutomataLaunchSinglePro
{
    protected float m_tempRotateAngle = 0;
    protected Vector3 m_tempTowardVec; 
    protected float m_tempDistance = 0;
    protected float m_baseDistance = 1.3f;
    public override void ChangeProOriginPosAndRot()
    {
        base.ChangeProOriginPosAndRot();
        m_tempTowardVec = Vector3.right;
        m_tempRotateAngle = UnityEngine.Random.Range(-180, 180);
        m_tempTowardVec = Quaternion.AngleAxis(m_tempRotateAngle, -Vector3.forward) * m_tempTowardVec; 
        m_tempDistance = m_baseDistance + UnityEngine.Random.Range(-0.4f, 0.5f);
        OriginProPos = RelativeAutomata.RelativePlayer.transform.position + m_tempTowardVec * m_tempDistance;
        AssignedProToward = m_tempTowardVec;
    }
}
