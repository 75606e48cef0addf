/*
 * Slows time through the game manager when the action executes, then a coroutine counts up to a
 * stored duration and calls FailureAction, which restores the time scale. A working flag makes the
 * extra check fail while a slowdown is running, so a second execution cannot start on top of it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pixeye.Unity;

public class AbActBulletTime : BasicAbAction
{
    protected bool m_IsNowWorking = false;//用于确认action是否执行了销毁

    public float m_EffectValue;

    public float  m_PassiveWorkTime;


    public void InitClock(float passiveWorkTime, float effectValue)
    {
        m_PassiveWorkTime = passiveWorkTime;
        m_EffectValue = effectValue;
        // The stored duration is scaled by the effect value: passiveWorkTime 2 with effectValue
        // 0.5 gives 1, the threshold Timer compares the summed Time.deltaTime against.
        m_PassiveWorkTime *= effectValue;
    }//调整参数

    protected override bool CheckSpecificExtraCond()
    {
        if(base.CheckSpecificExtraCond() && !m_IsNowWorking )
        {
            return true;
        }
        else
        {
            return false;
        }
    }//检测进行的时间，如果还进行则避免死完覆盖

    protected override void ExecuteAction()
    {
        base.ExecuteAction();
         MetalMindGameManager.GMInstance.ChangeTimeScale(gameObject,m_EffectValue,MetalMindGameManager.ETypeOfTimeChange.BulletTime);
        //时间流速变慢
        m_IsNowWorking = true;
         StartCoroutine(Timer());
        //开始计时
    }//执行之前的技能效果

    //计时器
    public IEnumerator  Timer()
    {
        float timer = 0;
        while (true)
        {
            yield return null;
            // Time.deltaTime is added once per frame after the first yield, so the restore happens
            // on the first frame whose running total reaches the threshold.
            timer += Time.deltaTime;
            if (timer >= m_PassiveWorkTime)
            {
                break;
            }
        }
        FailureAction();
    }//到时间后转为failure


    public override void  FailureAction()
    {
        base.FailureAction();
        m_IsNowWorking = false;
        MetalMindGameManager.GMInstance.RestoreTimeScale(gameObject, m_EffectValue, MetalMindGameManager.ETypeOfTimeChange.BulletTime);
    }//停止时间流速修改，并进行CD设定


}
