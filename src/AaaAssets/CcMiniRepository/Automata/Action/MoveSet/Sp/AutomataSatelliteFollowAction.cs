/*
 * Keeps an automata orbiting the manager's satellite group transform. Initialization caps the
 * rotation speed at 240 degrees per second, lets the manager assign a random orbit position, and
 * registers the action for updates. Each update turns the automata about the z axis around the
 * center and points it away from the player. Ending zeroes the speed, removes the automata from
 * MyOrbitalAMList and unregisters it. Suspending does nothing, so the orbit continues.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 卫星围绕系统
/// </summary>
public class AutomataSatelliteFollowAction : BasicAutomataMoveAction
{

    //所属关联的卫星位点序列
    [Tooltip("轨道序号")]
    public Int32 OrbitalIndex;
    [Tooltip("无人机旋转速度")]
    public float RotateSpeed;
    protected float m_ActuRotateSpeed = 0;

    [HideInInspector]
    public Transform RotateCenter;

    [Tooltip("")]
    public List<Automata> MyOrbitalAMList;

    public override void OnInitFunction()
    {
        MotionType = TypeOfMotion.Satellite;

        //最大旋转速度
        if(RotateSpeed > 240)
        {
            m_ActuRotateSpeed = 240;
        }
        else
        {
            m_ActuRotateSpeed = RotateSpeed;
        }

        RotateCenter = RelativeAutomata.GetManager().AmSatelliteGroup;

        RelativeAutomata.GetManager().AssignRandomPosOnOrbital(this);

        RelativeAutomata.GetManager().AddUpdatingAct(this);

    }

    public override void OnUpdateFunction(float deltaTime)
    {

        // At 240 degrees per second and delta 0.02, this turns 4.8 degrees per frame.
        RelativeAutomata.transform.RotateAround(RotateCenter.position, new Vector3(0, 0, 1), m_ActuRotateSpeed * deltaTime);

        RelativeAutomata.ChangeAMTowardVec(RelativeAutomata.transform.position - RelativeAutomata.RelativePlayer.transform.position);

    }

    public override void OnEndFunction()
    {
        m_ActuRotateSpeed = 0;
        MyOrbitalAMList.Remove(RelativeAutomata);
        RelativeAutomata.GetManager().RemoveUpdatingAct(this);

    }

    public override void OnSuspendFunction()
    {

    }



}
