/*
 * After base setup, plays animator state "0" to RandomAnimNum−1, picked at random, from its start.
 */
using UnityEngine;

public class BillboardGiz : BasicGizmos {

    [Tooltip("随机动画数量")]
    public int RandomAnimNum;

    protected override void Start()
    {
        base.Start();

        int tempIndex = Random.Range(0, RandomAnimNum);

        GizAnimator.Play("" + tempIndex, 0, 0f);
    }
}
