/*
 * Adds a hit-spark effect to each machine-gun shot. After the base attack runs, the effect is
 * spawned near the current target and points the way the gun faces.
 */
using UnityEngine;

// MG枪类
public class AmMachineGun : AmFullAutoAtk
{
    [Header("Am MG")][Tooltip("击中火花特效")]
    public GameObject HitFlameEffectPre;
    //
    public override void ExecuteAtk()
    {
        base.ExecuteAtk();
        if (CurTargetEnermy == null)
        {
            return;
        }
        //
        var effectToward = Vector3.right;
        switch (HorizonFace)
        {
            case FaceOfHorizon.Left:
                effectToward = Vector3.left;
                break;
            case FaceOfHorizon.Right:
                effectToward = Vector3.right;
                break;
            default:
                break;
        }
        //
        var v3Pos = CurTargetEnermy.transform.position + new Vector3(Random.insideUnitCircle.x, Random.insideUnitCircle.y, 0);
        SpawnEffectAnim(HitFlameEffectPre, v3Pos, effectToward, TypeOfEffectRSort.Top);
    }
}
