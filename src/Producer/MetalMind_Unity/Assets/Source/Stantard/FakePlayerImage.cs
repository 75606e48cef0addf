/*
 * Shows a pooled afterimage of the player. Each show copies the player's current sprite, sets
 * colour and starting alpha, optionally fades it out, and hands it back to the player after a set
 * time. OnSpawned shows it with the defaults at once, and a later Assign call restarts it with new
 * values.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 玩家残影：生成时复制玩家当前的图像，按指定透明度/颜色显示一段时间（可渐隐）后回收
/// 由Player从GpCompPool生成，到时由Player回收（DespawnFakeImage）
/// </summary>
public class FakePlayerImage : MonoBehaviour
{
    [Tooltip("残影图像")]
    public SpriteRenderer ImageSprite;
    [Tooltip("默认残影初始透明度(0-255)（连续残影使用）")]
    public byte DefaultAlpha = 150;
    [Tooltip("默认残影持续时间（连续残影使用）")]
    public float DefaultLastTime = 0.3f;

    protected Tweener m_FadeTw;
    protected Coroutine m_LifeCoro;

    protected virtual void OnSpawned()
    {
        ShowImage(Color.white, DefaultAlpha, DefaultLastTime, true);
    }

    /// <summary> 普通残影：玩家原本的图像 </summary>
    public void AssignNormalProp(byte originAlpha, float lastTime, bool ifFade)
    {
        ShowImage(Color.white, originAlpha, lastTime, ifFade);
    }

    /// <summary> 纯色残影：以指定颜色显示 </summary>
    public void AssignPureColorProp(Color imageColor, byte originAlpha, float lastTime, bool ifFade)
    {
        ShowImage(imageColor, originAlpha, lastTime, ifFade);
    }

    protected void ShowImage(Color imageColor, byte originAlpha, float lastTime, bool ifFade)
    {
        Player player = MetalMindGameManager.PlayerSc;
        if (player && player.BaseSprite)
        {
            ImageSprite.sprite = player.BaseSprite.sprite;
            // One below the player's sorting order, so the image draws behind the player. Without
            // a player, the previous sprite stays.
            ImageSprite.sortingOrder = player.BaseSprite.sortingOrder - 1;
        }
        // Alpha is a byte scaled to the 0–1 range: 150 gives about 0.59.
        imageColor.a = originAlpha / 255f;
        ImageSprite.color = imageColor;

        // Any running fade and life timer are cancelled so a re-show restarts both. The fade
        // reaches 0 just as the timer despawns the image.
        if (m_FadeTw != null)
        {
            m_FadeTw.Kill();
            m_FadeTw = null;
        }
        if (ifFade)
        {
            m_FadeTw = ImageSprite.DOFade(0f, lastTime);
        }
        if (m_LifeCoro != null)
        {
            StopCoroutine(m_LifeCoro);
        }
        m_LifeCoro = StartCoroutine(DespawnAfterLastTime(lastTime));
    }

    protected IEnumerator DespawnAfterLastTime(float lastTime)
    {
        yield return new WaitForSeconds(lastTime);
        m_LifeCoro = null;
        MetalMindGameManager.PlayerSc.DespawnFakeImage(transform);
    }
}
