/*
 * Breakable lantern that, once knocked, slides away while spinning and then lies as remains.
 * MoveDireCheck waits a moment, builds a direction from how the hitting target moved plus random
 * jitter, and starts LanterMove. LanterMove steps along speed and spin curves and reflects off
 * obstacles found by raycasts, slowing on each bounce. An unwalkable area makes it shrink and
 * vanish instead. At the end ExchangeRemains swaps in the ground sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Projectile;

public class SmallLanter : BreakAbleGizmos {
    [Tooltip("被撞击特效")]
    public GameObject HitEffect;
    [Tooltip("结束移动后放置于地面的残骸")]
    public Sprite OnGroundRemins;
    [Tooltip("是否固定残骸朝向")]
    public bool WillFixReminsOrient;
    [Tooltip("固定用残骸朝向")]
    public Vector3 ReminsOrient;

    [Header("位移相关")]
    [Tooltip("最大移动距离")]
    public float MaxMoveDis;
    [Tooltip("最小移动距离")]
    public float MinMoveDis;
    [Tooltip("最大移动时长")]
    public float MaxMoveTime;
    [Tooltip("最小移动时长")]
    public float MinMoveTime;
    [Tooltip("最大旋转速度")]
    public float MaxRotateSpd;
    [Tooltip("最小旋转速度")]
    public float MinRotateSpd;
    public AnimationCurve CurveForRotate;
    public AnimationCurve CurveForSpd;

    /// <summary>
    /// Current unit travel direction; LanterMove reflects it on each bounce.
    /// </summary>
    protected Vector3 forceOri;

    protected override void ActuBrokenOnce()
    {
        base.ActuBrokenOnce();
    }

    protected IEnumerator MoveDireCheck(Transform target, Vector3 lastPosition)
    {
        #region original move disde decide

        float passedTime = 0.0F;
        // A short wait of at least 0.02 s so the target has moved away from lastPosition.
        while (passedTime < 0.02F)
        {
            yield return null;
            passedTime += Time.deltaTime;
        }

        Vector3 randomValue = new Vector3(Random.Range(-0.5F, 0.5F), Random.Range(-0.5F, 0.5F), 0);

        // Sums the target's movement direction and a random vector of length 0 to 1. If the sum
        // cancels to zero, the jitter is subtracted to get a usable direction.
        forceOri = (target.position - lastPosition).normalized + (randomValue.normalized * Random.value);
        if (forceOri.magnitude == 0)
        {
            forceOri -= randomValue;
            forceOri = forceOri.normalized;
        }
        else
        {
            forceOri = forceOri.normalized;
        }

        // Spin speed with a random sign.
        float curRotaSpd = Random.Range(MinRotateSpd, MaxRotateSpd) * ((Random.value > 0.5F) ? 1 : -1);
        Vector3 targetPos = transform.position + (forceOri * Random.Range(MinMoveDis, MaxMoveDis));
        //小位移处理
        if (Vector3.Distance(targetPos, transform.position) > 0.02F)
        {
            // Travel length follows from moveSpd, the speed curve and moveTime.
            StartCoroutine(LanterMove(Random.Range(MinMoveDis, MaxMoveDis), curRotaSpd, transform.position));
        }
        else
        {
            Debug.Log("小位移，不移动   当前位置 : " + transform.position.x + " | " + transform.position.y + "  目标位置 ： " + targetPos.x + " | " + targetPos.y);
            ExchangeRemains();
        }

        #endregion original move disde decide
    }

    protected IEnumerator LanterMove(float targetDis, float rotateSpd, Vector3 currectPos)
    {
        //新版思路 射线预判方向 对冲对正方向的方法
        float passedTime = 0;
        List<Vector3> normalList = new List<Vector3>();

        bool stopFlag = false;

        float moveSpd = 0.09f;
        float moveTime = Random.Range(MinMoveTime, MaxMoveTime);

        while (passedTime <= moveTime)
        {
            yield return null;
            passedTime += Time.deltaTime;

            // Bounces gathered last frame take effect now. Each one reflects the direction and
            // multiplies speed and spin by 0.6, so two bounces take speed from 0.09 to about
            // 0.032.
            for (int a = 0; a < normalList.Count; a++)
            {
                //反弹方向
                ImpactBounce(normalList[a]);
                moveSpd *= 0.6F;
                rotateSpd *= 0.6f;
            }

            normalList.Clear();

            //按照该路线移动
            Vector3 rightDireParam = Mathf.Sin(passedTime * 50) * (Quaternion.Euler(0, 0, 90) * forceOri) * 0.01f;
            transform.position += forceOri * moveSpd * CurveForSpd.Evaluate(1.0F / moveTime * passedTime) + rightDireParam;

            transform.Rotate(new Vector3(0, 0, rotateSpd * Time.deltaTime * 2 * CurveForRotate.Evaluate(passedTime * 2)));

            #region 障碍物多法向附近的停顿
            // The first upward hit adds its normal as a bounce; a second hit on any later frame
            // stops the move.
            if (Physics.Raycast(transform.position, Vector3.up, out RaycastHit upRayInfor, 1f, LayerMask.GetMask("Obstacle")))
            {
                if (stopFlag)
                {
                    break;
                }
                else
                {
                    stopFlag = true;
                    //修改法线
                    normalList.Add(upRayInfor.normal);
                }
            }
            #endregion

            // The ray reaches just past this frame's step. Layer 11 bounces; the other masked
            // layer drops the lantern and ends the move.
            if (Physics.Raycast(transform.position, forceOri, out RaycastHit oriRayInfor, moveSpd + 0.02f, LayerMask.GetMask("Obstacle", "UnWalkableArea")))
            {
                Debug.DrawRay(transform.position, forceOri * 0.05f, Color.blue);
                if (oriRayInfor.collider.gameObject.layer == 11)
                {
                    normalList.Add(oriRayInfor.normal);
                }
                else
                {
                    Falling();
                    break;
                }
            }
        }

        //以残骸出现
        ExchangeRemains();
    }

    protected void ImpactBounce(Vector3 normal)
    {
        forceOri = Vector3.Reflect(forceOri, normal);
    }

    protected void ExchangeRemains()
    {
        if (OnGroundRemins != null)
        {
            BaseSprite.sprite = OnGroundRemins;
            // -5 draws the remains beneath other sprites.
            BaseSprite.sortingOrder = -5;

            if (WillFixReminsOrient)
            {
                transform.rotation = Quaternion.Euler(ReminsOrient);
            }
        }
    }

    protected void Falling()
    {
        StartCoroutine(ScaleAnim());
    }

    protected IEnumerator ScaleAnim()
    {
        float result;
        // Shrinks x and y by 30 per second until x is below a tenth of its start, then hides. A
        // scale of 1 ends in about 0.03 s.
        result = transform.localScale.x / 10f;

        while (transform.localScale.x >= result)
        {
            yield return null;
            transform.localScale -= new Vector3(1,1,0) * 30 * Time.deltaTime;
        }

        gameObject.SetActive(false);
    }

    protected override void OnDespawned()
    {
        // Turns the light effects back on before the pooled object is reused.
        for (int a = 0; a < LightEffectList.Count; a++)
        {
            LightEffectList[a].SetActive(true);
        }

        base.OnDespawned();
    }
}
