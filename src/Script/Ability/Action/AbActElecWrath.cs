/*
 * Draws electric current effects from the owner to each target found in the area, on top of the
 * inherited point-to-point damage. Each helper update respawns one current sprite and one hit
 * spark per target, or clears them all when no targets remain. While the game is ongoing, Update
 * re-aims and resizes them every frame. FailureAction removes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbActElecWrath : AbActP2PAtkEnermyInArea
{//电之怒行动(AB)
    [Header("ElecWrath")]
    [Tooltip("电流特效")]
    public GameObject CycleCurrentPre;
    [Tooltip("击中火花特效")]
    public GameObject CurrentHitEffectPre;
    /// <summary>
    /// The two spawned lists run parallel to TargetObjList: entry i of each belongs to target i.
    /// Update relies on this when it indexes all three lists together.
    /// </summary>
    public List<EffectAnimObj> SpawnedCurrentList = new List<EffectAnimObj>();
    public List<EffectAnimObj> SpawnedHitEffecList = new List<EffectAnimObj>();

    /// <summary>
    /// This flag only gates the visuals in SpawnCurrentEffect. When true, currents are drawn only
    /// while electricity is at or above the current maximum.
    /// </summary>
    [Tooltip("视觉表现是否与当前电力百分比有关")]
    public bool NeedAtMaxElec = true;

    protected override void WhenFirstTimeGetTargetList()
    {
        base.WhenFirstTimeGetTargetList();
        //更新时间获取到目标列表时，生成视觉特效
        SpawnCurrentEffect();
    }

    public override void WhenUpdateTargetListFromHelper(List<GameObject> targetList, List<float> distanceList)
    {
        base.WhenUpdateTargetListFromHelper(targetList, distanceList);
        
        if (TargetObjList.Count>0)
        {
            SpawnCurrentEffect();
        }
        else
        {
            ClearAllCurrentEffect();
        }
    }

    protected virtual void SpawnCurrentEffect()
    {
        // Clearing first means repeated calls leave a single set of effects. This covers the case
        // where the first-time hook and the update override both spawn on the same update.
        ClearAllCurrentEffect();
        if (NeedAtMaxElec)
        {
            if (MyPlayer.ElectricityValue<MyPlayer.CurElecMaxLim)
            {
                return;
            }
        }

        for (int i=0;i<TargetObjList.Count;i++)
        {
            SpawnEffectAttachtoAvaPos(CycleCurrentPre, MyAvaOwner, 1, TypeOfEffectRenderSort.CoverOwner);
            
            SpawnedCurrentList.Add(m_SpawnedEffectAnim); //生成的电流特效加入列表(此列表在Update里更新)
            Vector3 currentTawardVec = TargetObjList[i].transform.position - m_SpawnedEffectAnim.transform.position;
            CorrectCurrentEffectToward(m_SpawnedEffectAnim.transform, currentTawardVec);

            // The sprite width is 85% of the target distance, and the spark sits 90% of the way
            // along the line. For example, a distance of 10 gives a width of 8.5 and a spark 9
            // units out.
            m_SpawnedEffectAnim.MySprite.size = new Vector2(TargetDisList[i] * 0.85f, 1f);
            Vector3 hitEffPos = m_SpawnedEffectAnim.transform.position + currentTawardVec.normalized * TargetDisList[i] * 0.9f;

            // The spark is parented to its current so it moves with it. ClearAllCurrentEffect
            // later hands the spark back to the pool's transform.
            EffectAnimObj TemEffectAnim = EffectPool.Spawn(CurrentHitEffectPre).GetComponent<EffectAnimObj>();
            TemEffectAnim.transform.parent = m_SpawnedEffectAnim.transform;
            TemEffectAnim.transform.position = hitEffPos;
            TemEffectAnim.AssignSpriteRenderSort(500);
            SpawnedHitEffecList.Add(TemEffectAnim);
        }
    }
    protected virtual void ClearAllCurrentEffect()
    {
        for (int i=0;i<SpawnedCurrentList.Count;i++)
        {
            SpawnedCurrentList[i].DisappearSelf();
        }
        SpawnedCurrentList.Clear();

        for (int i = 0; i < SpawnedHitEffecList.Count; i++)
        {
            SpawnedHitEffecList[i].DisappearSelf();
            SpawnedHitEffecList[i].transform.parent = EffectPool.transform;
        }
        SpawnedHitEffecList.Clear();

    }

    protected virtual void CorrectCurrentEffectToward(Transform trans, Vector3 towardVec)
    {//矫正电流特效的方向
        float _angle;
        // Vector3.Angle is unsigned, so the sign of the cross product's z picks the turn
        // direction. Example: with up (0,1,0) and a target direction of (-1,0,0), the angle is 90
        // and z is 1. The z rotation therefore grows by 90, and up then points at the target.
        _angle = Vector3.Angle(trans.up, towardVec);
        if (Vector3.Cross(trans.up,towardVec).z>0)
        {
            trans.rotation = Quaternion.Euler(new Vector3(0f, 0f, trans.eulerAngles.z + _angle));
        }
        else
        {
            trans.rotation = Quaternion.Euler(new Vector3(0f, 0f, trans.eulerAngles.z - _angle));
        }
    }


    protected override void Update()
    {
        base.Update();
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }
        //更新电流状态
        if (SpawnedCurrentList.Count>0)
        {
            for (int i=0;i<SpawnedCurrentList.Count;i++)
            {
                Vector3 currentTawardVec = TargetObjList[i].transform.position - SpawnedCurrentList[i].transform.position;
                CorrectCurrentEffectToward(SpawnedCurrentList[i].transform, currentTawardVec);
                float _distance = Vector3.Distance(TargetObjList[i].transform.position, SpawnedCurrentList[i].transform.position);
                SpawnedCurrentList[i].MySprite.size = new Vector2(_distance * 0.85f, 1f);
                Vector3 hitEffPos = SpawnedCurrentList[i].transform.position + currentTawardVec.normalized * _distance * 0.9f;
                SpawnedHitEffecList[i].transform.position = hitEffPos;
            }
        }

    }

    public override void FailureAction()
    {
        base.FailureAction();
        ClearAllCurrentEffect();
    }
}
