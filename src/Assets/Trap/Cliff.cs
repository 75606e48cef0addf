/*
 * Cliff trap that makes enemy avatars fall in. When a collider on layer 19 enters, the trap finds
 * the avatar it belongs to through AvaSelfCollDetecter and passes FallTime and FallSpd to that
 * avatar's FallIntoCliff, but only if the avatar is an Enemy. Fall is a coroutine that sinks and
 * shrinks the avatar frame by frame until FallTime runs out, then hides it and spawns smoke.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 悬崖陷阱
/// </summary>
public class Cliff : BasicTrap
{
    [Header("悬崖相关")]
    [Tooltip("缩放速度")]
    public float ResizeSpd;
    [Tooltip("下落速度（伪）")]
    public float FallSpd;
    [Tooltip("下落持续时间")]
    public float FallTime;
    [Tooltip("下落烟雾特效")]
    public GameObject SmokeEffect;

    protected override void Start()
    {
        base.Start();

        // FallTime is clamped to 0.5–1.5 seconds after base setup. For example, 2 becomes 1.5 and
        // 0.2 becomes 0.5.
        if (FallTime < 0.5f)
        {
            FallTime = 0.5f;
        }
        else if (FallTime > 1.5f)
        {
            FallTime = 1.5f;
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        // Only layer 19 colliders carrying AvaSelfCollDetecter are handled; other layers are
        // ignored here.
        if (other.gameObject.layer == 19)
        {
            var ba = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
            if (ba.ClassType == BasicAvatar.TypeOfClass.Enemy)
            {
                ba.FallIntoCliff(FallTime, FallSpd);
            }
        }
    }

    /// <summary>
    /// 对于敌方生物应当表现的滚落
    /// </summary>
    public IEnumerator Fall(BasicAvatar ba)
    {
        // The avatar's own behaviour is suspended first so its movement does not fight the
        // scripted fall.
        ba.SuspendAllBehaviour();
        float timer = 0;
        while (timer < FallTime)
        {
            ba.transform.position -= Vector3.up * FallSpd * Time.deltaTime;
            Vector3 newScale = ba.transform.localScale - Vector3.one * ResizeSpd * Time.deltaTime;
            // Shrinking is uniform, so checking x alone is enough to snap scale to zero instead of
            // going negative. For example, with ResizeSpd 1 at 60 fps, each frame takes about
            // 0.0167 off each axis.
            ba.transform.localScale = (newScale.x < 0) ? Vector3.zero : newScale;
            timer += Time.deltaTime;
            yield return null;
        }
        // The avatar is hidden before its scale is reset to one, so the reset is not seen but is
        // in place if the object is activated again.
        ba.gameObject.SetActive(false);
        ba.transform.localScale = Vector3.one;

        if (SmokeEffect)
        {
            var tmp = MetalMindGameManager.GMInstance.EffectPool.Spawn(SmokeEffect);
        }
    }
}
