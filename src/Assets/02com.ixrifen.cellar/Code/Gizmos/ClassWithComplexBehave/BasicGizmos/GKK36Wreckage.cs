/*
 * Wreckage that flies from its spot to a random point near a given transform, with a trail that
 * plays during the move. The move time grows with distance. While it moves and the animator is in
 * "Rotate", playback slows toward 0.2 speed. On arrival the tween sets "Stop" and halts the trail.
 * Despawning clears the flag and speed.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// GOLEM保镖版本K36的残骸物
/// </summary>
public class GKK36Wreckage : BasicGizmos
{
    protected bool hasDecidedMoveTime;                              //决定完移动时间
    protected Transform TargetBaseTrans;                            //目标的基础
    protected Vector3 TargetPosition;                               //目标位置
    [Tooltip("尾迹粒子")]
    public GameObject TrailParticle;
    [Tooltip("选择随机落点的半径")]
    public float OffsetRadius = 3f;                                 //随机落点时生成的允许的偏离范围
    [Tooltip("移动时间")]
    public float MoveTime = 1.8f;                                      //移动时间
    /// <summary>
    /// Minus one means not yet captured. The first call stores the inspector MoveTime here, so
    /// later calls scale from it rather than from an already scaled value.
    /// </summary>
    private float baseMoveTime = -1f;                               //未修正的移动时间
    [Tooltip("移动的基准距离")]
    public float MoveBaseDistance = 4.0f;                           //移动的基准距离，超过该距离加长运行时间
    [Tooltip("DrK36站立释放技能的位置")]
    public Transform DrK36StandPos;


    protected override void OnSpawned()
    {
        base.OnSpawned();
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();

        //重置时间决定标记
        hasDecidedMoveTime = false;
        //重置倍速
        GizAnimator.speed = 1;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        if(hasDecidedMoveTime)
        {
            if(GizAnimInfo.IsName("Rotate"))
            {
                if(GizAnimator.speed>=0.2f)
                {
                    // Drops 0.8 of speed over MoveTime seconds, so a speed starting at 1 reaches
                    // about 0.2 after MoveTime.
                    GizAnimator.speed -= 0.8f / MoveTime * Time.deltaTime;
                }
                else
                {
                    GizAnimator.speed = 0.2f;
                }

            }
            else
            {
                // Any other animator state plays at normal speed.
                GizAnimator.speed = 1;
            }
        }
    }

    public void DecideTargetPosToMove(Transform baseTrans)
    {
        TargetBaseTrans = baseTrans;
        //移动偏移量
        Vector3 OffsetNum = new Vector3(UnityEngine.Random.insideUnitCircle.x * OffsetRadius, UnityEngine.Random.insideUnitCircle.y * OffsetRadius, 0.0f); ;
        TargetPosition = TargetBaseTrans.transform.position + OffsetNum;


        //计算距离
        float distance = Vector3.Distance(base.transform.position, TargetBaseTrans.position);
        //求倍数
        float multiple = distance / MoveBaseDistance;
        // The multiple is clamped to [1, 2]. With MoveTime 1.8 and base distance 4: distance 2
        // gives 1.8 s, 6 gives 2.7 s, and 10 gives 3.6 s.
        if(multiple <1.0f)
        {
            multiple = 1.0f;
        }
        else if (multiple > 2.0f)
        {
            multiple = 2.0f;
        }


        //修正移动时间
        if (baseMoveTime < 0f)
        {
            baseMoveTime = MoveTime;
        }
        MoveTime = baseMoveTime * multiple;

        transform.DOMove(TargetPosition, MoveTime).OnComplete(() =>
        {
            GizAnimator.SetBool("Stop",true);
            TrailParticle.GetComponent<ParticleSystem>().Stop();
        });

        hasDecidedMoveTime = true;
        TrailParticle.GetComponent<ParticleSystem>().Play();
    }

}
