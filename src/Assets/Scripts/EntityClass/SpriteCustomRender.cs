/*
 * Changes the colour of the SpriteRenderer on the same object for a short hit flash, and for one
 * long-running blink mode at a time, restoring the colour captured in Awake. The hit flash and the
 * blink run as separate coroutines. RecoverColor restores the original colour only once both have
 * stopped, so ending one while the other runs leaves the colour to the other. m_CurKeepFlash
 * records which blink is active, so a stop call for a different kind does nothing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 对象主图像的自定义渲染表现：受击闪色、击晕/不可阻挡/纯色的持续闪烁、描边开关
/// 挂在带SpriteRenderer的图像物体上
/// </summary>
public class SpriteCustomRender : MonoBehaviour
{
    protected enum KindOfKeepFlash
    {
        Null,
        ShutDown,
        UnstoppableOL,
        PureColor
    }

    [Tooltip("受击闪色")]
    public Color HittedFlashColor = Color.white;
    [Tooltip("受击闪色持续时间")]
    public float HittedFlashTime = 0.1f;
    [Tooltip("击晕时持续闪烁的颜色")]
    public Color ShutDownFlashColor = new Color(0.45f, 0.6f, 1f, 1f);
    [Tooltip("不可阻挡时描边闪烁的颜色")]
    public Color UnstoppableOLColor = new Color(1f, 0.8f, 0.2f, 1f);
    [Tooltip("持续闪烁的间隔时间")]
    public float KeepFlashBreakTime = 0.15f;

    protected SpriteRenderer m_MySprite;
    protected Color m_OriColor = Color.white;
    protected Coroutine m_HittedFlashCoro;
    protected Coroutine m_KeepFlashCoro;
    protected KindOfKeepFlash m_CurKeepFlash = KindOfKeepFlash.Null;

    protected virtual void Awake()
    {
        m_MySprite = GetComponent<SpriteRenderer>();
        if (m_MySprite)
        {
            // This colour is read once; later changes to the renderer's colour do not become the
            // restore target.
            m_OriColor = m_MySprite.color;
        }
    }

    #region 受击闪色
    public void Z_StartFlashColorByHitted()
    {
        if (!m_MySprite || !isActiveAndEnabled)
        {
            return;
        }
        // Restarting cancels any running hit flash, so two flash timers never overlap.
        Z_StopFlashHittedColor();
        m_HittedFlashCoro = StartCoroutine(HittedFlashCoro());
    }

    public void Z_StopFlashHittedColor()
    {
        if (m_HittedFlashCoro != null)
        {
            StopCoroutine(m_HittedFlashCoro);
            m_HittedFlashCoro = null;
            RecoverColor();
        }
    }

    protected IEnumerator HittedFlashCoro()
    {
        m_MySprite.color = HittedFlashColor;
        yield return new WaitForSeconds(HittedFlashTime);
        // Cleared before RecoverColor, otherwise this coroutine's own handle would block the
        // restore.
        m_HittedFlashCoro = null;
        RecoverColor();
    }
    #endregion

    #region 持续闪烁（击晕、不可阻挡、纯色）
    public void Z_StartContinueShutDownFlash()
    {
        StartKeepFlash(KindOfKeepFlash.ShutDown, ShutDownFlashColor);
    }

    public void Z_StopShutDownFlash()
    {
        StopKeepFlash(KindOfKeepFlash.ShutDown);
    }

    public void Z_StartUnstoppableOLFlash()
    {
        StartKeepFlash(KindOfKeepFlash.UnstoppableOL, UnstoppableOLColor);
    }

    public void Z_StopUnstoppableOLFlash()
    {
        StopKeepFlash(KindOfKeepFlash.UnstoppableOL);
    }

    public void Z_StartKeepPureColorFlashing(Color c)
    {
        StartKeepFlash(KindOfKeepFlash.PureColor, c);
    }

    public void Z_StopPureColorFlashing()
    {
        StopKeepFlash(KindOfKeepFlash.PureColor);
    }

    /// <summary> 同一时间只保留一种持续闪烁，后开启的覆盖先开启的 </summary>
    protected void StartKeepFlash(KindOfKeepFlash kind, Color flashColor)
    {
        if (!m_MySprite || !isActiveAndEnabled)
        {
            return;
        }
        // Starting a new kind replaces the running blink without restoring the colour first; the
        // new coroutine sets its colour on its first step.
        if (m_KeepFlashCoro != null)
        {
            StopCoroutine(m_KeepFlashCoro);
        }
        m_CurKeepFlash = kind;
        m_KeepFlashCoro = StartCoroutine(KeepFlashCoro(flashColor));
    }

    protected void StopKeepFlash(KindOfKeepFlash kind)
    {
        // A stop for an overridden kind is ignored. Start ShutDown, start UnstoppableOL, then stop
        // ShutDown, and the UnstoppableOL blink keeps running.
        if (m_CurKeepFlash != kind)
        {
            return;
        }
        if (m_KeepFlashCoro != null)
        {
            StopCoroutine(m_KeepFlashCoro);
            m_KeepFlashCoro = null;
        }
        m_CurKeepFlash = KindOfKeepFlash.Null;
        RecoverColor();
    }

    protected IEnumerator KeepFlashCoro(Color flashColor)
    {
        bool flashOn = true;
        while (true)
        {
            // Alternates every KeepFlashBreakTime; at 0.15 s, one on-off cycle takes 0.3 s. It
            // loops until StopCoroutine ends it.
            m_MySprite.color = flashOn ? flashColor : m_OriColor;
            flashOn = !flashOn;
            yield return new WaitForSeconds(KeepFlashBreakTime);
        }
    }
    #endregion

    /// <summary> 开关一次描边（描边以白色表现在主图像上） </summary>
    public void Z_ToggleOutlineOnce(bool toggle)
    {
        if (m_MySprite)
        {
            // Writes the colour directly without touching either coroutine, so a running flash
            // overwrites it on its next step.
            m_MySprite.color = toggle ? Color.white : m_OriColor;
        }
    }

    protected void RecoverColor()
    {
        if (m_MySprite && m_HittedFlashCoro == null && m_KeepFlashCoro == null)
        {
            m_MySprite.color = m_OriColor;
        }
    }
}
