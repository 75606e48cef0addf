/*
 * Makes an automaton orbit the player's satellite parent and keeps it facing outward from the
 * player. InitAutomata picks the orbit centre and turns revolution on. OnSpawned and
 * OnCalledBackEnd turn it off, and calling back also removes this satellite from MyOrbitalAMList.
 */
using System.Collections.Generic;
using UnityEngine;

//卫星地面型AM
public class AMSatellite : Automata
{
    [Header("卫星型Automata")][Tooltip("公转轨道序号")]
    public int OrbitalIndex;
    [Tooltip("角速度(每秒)")]
    public float AngleSpd;
    //
    [HideInInspector]
    public Transform AroundTrans;
    // 与人的二次方距离
    protected float m_sqrDisWithCenter;
    protected float m_deltaDis;
    //
    // 是否公转状态
    protected bool RevolutionFlag;
    //
    [HideInInspector]
    public List<AMSatellite> MyOrbitalAMList = new List<AMSatellite>();
    //
    protected override void OnSpawned()
    {
        base.OnSpawned();
        RevolutionFlag = false;
        UpdateSpriteRenderSort(MetalMindGameManager.GMInstance.TopRenderSortLayer);
    }
    //
    public override void InitAutomata<T>(T summoner)
    {
        base.InitAutomata(summoner);
        // The angular speed is capped at 240 degrees per second, so 300 becomes 240.
        if (AngleSpd > 240f)
        {
            AngleSpd = 240f;
        }
        AroundTrans = RelativePlayer.SatelliteAMParent;
        RevolutionFlag = true;
    }
    //
    protected override void Update()
    {
        base.Update();
        // 公转
        if (AroundTrans != null && RevolutionFlag)
        {
            // The rotation is around the Z axis in degrees per frame. At 120 degrees per second
            // and 60 frames per second, that is 2 degrees each frame.
            transform.RotateAround(AroundTrans.transform.position, Vector3.forward, AngleSpd * Time.deltaTime);
            // The facing follows the vector from the player to the satellite.
            ChangeAMTowardVec(transform.position - RelativePlayer.transform.position);
        }
    }
    //
    public override void OnCalledBackEnd()
    {
        base.OnCalledBackEnd();
        RevolutionFlag = false;
        MyOrbitalAMList.Remove(this);
    }
}
