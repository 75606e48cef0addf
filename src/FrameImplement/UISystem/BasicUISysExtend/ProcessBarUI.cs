using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进度条UI
/// </summary>
public class ProcessBarUI : BasicUI
{
    /// <summary>
    /// 前景 也就是会进展的部分
    /// </summary>
    public Image FrontImage;

    /// <summary>
    /// 表示进度数值的文本
    /// </summary>
    public Text ProcessText;

    /// <summary>
    /// 当前处于的进度值
    /// </summary>
    [HideInInspector]
    public float CurValue;

    /// <summary>
    /// 当前条的计时协程
    /// </summary>
    protected Coroutine m_CurCountCoro;

    /// <summary>
    /// 最大计数
    /// </summary>
    [HideInInspector]
    public float MaxProcessbatCount;

    /// <summary>
    /// 管理本体的Mng
    /// </summary>
    [HideInInspector]
    public BattleInfoShowMng BattleInforIns;

    /// <summary>
    /// 当前进度条的类型
    /// </summary>
    [HideInInspector]
    public ProcessbarType ProcessType;

    /// <summary>
    /// 进度走完是否自动销毁
    /// </summary>
    [HideInInspector]
    public bool AutoHide;

    /// <summary>
    /// 进度条进度走完后的事件 通知拥有者 
    /// </summary>
    public delegate void OnProcessOverHandle();
    public event OnProcessOverHandle OnProcessOverEvent;

    public enum ProcessbarType { LeftToRight, RightToLeft, };

    /// <param name="processType">设定类型</param>
    /// <param name="maxProcessCount">进度个数 如果设定为-1 则不是固定计数类型 而是需要外界 进行逐步控制 UpdateBarInfo 来指定数值显示I</param>
    /// <param name="autoHide">设定进度走完后 是否要 自动销毁</param>
    /// <param name="battleInfoMng">控制进度条的管理器 通常是全局的 battleInfoMng</param>
    public void InitialProcessBar(ProcessbarType processType, float maxProcessCount, bool autoHide,BattleInfoShowMng battleInfoMng)
    {
        // -1 marks an externally driven bar with no timer; any other value is a duration in
        // seconds.
        MaxProcessbatCount = maxProcessCount;

        ProcessType = processType;

        AutoHide = autoHide;

        BattleInforIns = battleInfoMng;

        //设定进度条初始化的数值
        switch (processType)
        {
            // Starting fill is empty for LeftToRight and full for RightToLeft.
            case ProcessbarType.LeftToRight:

                FrontImage.fillAmount = 0.0f;

                break;

            case ProcessbarType.RightToLeft:

                FrontImage.fillAmount = 1.0f;

                break;
        }

        //只有传入的参数不是 -1 此进度条才是 固定计数的 此时开始计时
        if (MaxProcessbatCount != -1)
        {
            // Stops any earlier run on this component so re-initialising restarts the count. This
            // is skipped for -1, so an earlier timer keeps running in that case.
            StopAllCoroutines();
            m_CurCountCoro = StartCoroutine(TimerCoro());
        }
    }

    //计时方法
    public IEnumerator TimerCoro()
    {
        float count = 0f;

        // With a duration of 0 or less, the loop body never runs and completion happens inside the
        // InitialProcessBar call itself.
        while (count < MaxProcessbatCount)
        {
            yield return null;

            // Scaled time. The last ratio can pass 1, for example 2.03 / 2 = 1.015; Image clamps
            // fillAmount to 0..1.
            count += Time.deltaTime;

            //执行刷新处理
            UpdateProcess(ProcessType, count / MaxProcessbatCount);
        }

        // The handle is cleared first. The event is emptied after it fires, so each listener runs
        // once per run.
        m_CurCountCoro = null;

        //进度条走完后触发 通知拥有者
        if (OnProcessOverEvent != null) { OnProcessOverEvent();OnProcessOverEvent = null; }

        // Needs BattleInforIns, which InitialProcessBar sets.
        if (AutoHide) { BattleInforIns.HideProcessBar(this); }
    }

    /// <summary>
    /// 按比率进行相关进度条UI显示
    /// </summary>
    /// <param name="value"></param>
    public void UpdateProcess(ProcessbarType processType, float value)
    {
        switch (processType)
        {
            case ProcessbarType.LeftToRight:

                //这种不需要处理

                break;

            case ProcessbarType.RightToLeft:

                // Progress is inverted: 0.25 done shows a fill of 0.75.
                value = 1.0f - value;

                break;
        }

        FrontImage.fillAmount = value;
    }

    /// <summary>
    /// 停止计数
    /// </summary>
    public void StopCount()
    {
        if (m_CurCountCoro != null)
        {
            // Stopping does not raise OnProcessOverEvent or hide the bar.
            StopCoroutine(m_CurCountCoro);
            m_CurCountCoro = null;
        }
    }


    public void UpdateBarInfo(float value)
    {

    }

    public void UpdateBarText(float text)
    {

    }
}
