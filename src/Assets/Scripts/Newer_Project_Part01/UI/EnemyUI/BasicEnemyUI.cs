/*
 * Shows an enemy's pooled UI panel and tweens its property bars. When AutoHide is set, each
 * UpdateProperty shows the panel, refreshes LastActivedTime and starts at most one AutoHideTimer
 * coroutine. That timer polls every frame and toggles the panel off once ExistTime seconds pass
 * with no update. OnDespawned stops a running timer so a reused instance starts without one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BasicEnemyUI : BasicUI
{
    public GameObject UIPanel;

    [Tooltip("血条滑动条部分")]
    public List<Image> PropertyBarList;

    [HideInInspector]
    public bool AutoHide;

    [HideInInspector]
    public bool ActiveFlag = true;

    [HideInInspector]
    public float ExistTime;

    protected float LastActivedTime;

    protected Coroutine m_Timer = null;

    public BasicEnemyUI() : base() { }

    public override void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        base.OnSpawned(pool);

    }

    public override void OnDespawned()
    {
        base.OnDespawned();
        if (m_Timer != null)
        {
            StopCoroutine(m_Timer);
            m_Timer = null;
        }
    }

    public virtual void InitData(Enemy owner)
    {

    }

    public virtual void AppearAnim()
    {

    }

    public virtual void DisappearAnim()
    {
        MetalMindGameManager.GMInstance.UIPool.Despawn(base.transform);
    }

    public void UpdateProperty(int uiIndex, float uiParam)
    {
        // An index past the bar list skips the tween, but the auto-hide timer is still refreshed
        // below.
        if (uiIndex < PropertyBarList.Count)
        {
            PropertyBarList[uiIndex].DOFillAmount(uiParam, 0.3f);
        }

        if (AutoHide)
        {
            LastActivedTime = Time.time;
            ActiveFlag = true;
            UIPanel.SetActive(true);

            // The null check keeps a single timer running, so later updates only push
            // LastActivedTime forward.
            if (m_Timer == null)
            {
                m_Timer = StartCoroutine(AutoHideTimer());
            }
        }
    }

    public void SwitchActiveState()
    {
        ActiveFlag = !ActiveFlag;
        UIPanel.SetActive(ActiveFlag);
    }

    protected virtual IEnumerator AutoHideTimer()
    {
        while (true)
        {
            yield return null;

            // For example, with ExistTime 3 and the last update at 10.0 s, the panel toggles on
            // the first frame where Time.time is 13.0 or more.
            if (Time.time - LastActivedTime >= ExistTime)
            {
                // This toggles rather than sets false, and relies on UpdateProperty having set
                // ActiveFlag to true.
                SwitchActiveState();
                // Clearing the handle lets the next UpdateProperty start a fresh timer.
                m_Timer = null;
                break;
            }
        }
    }
}
