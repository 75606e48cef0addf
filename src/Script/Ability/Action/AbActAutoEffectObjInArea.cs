/*
 * Base for actions that find targets through a RadarDetecter and react to them.
 * InitAbActionProperty subscribes the update handler, ExecuteAction starts the search, and each
 * helper update replaces the target and distance lists. The first non-empty update after a start
 * or after an empty update calls WhenFirstTimeGetTargetList for subclasses. FailureAction stops
 * the search and empties both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbActAutoEffectObjInArea : BasicAbAction
{//用于在目标范围内搜索目标的行动基类

    [Tooltip("搜索目标用的对象")]
    public RadarDetecter SearchHelper;
    
    /// <summary>
    /// Counts consecutive non-empty updates, and only the step from 0 to 1 fires the first-time
    /// hook. For example, updates with 3, 2, 0 and then 4 targets fire it on the first update and
    /// again on the fourth.
    /// </summary>
    [HideInInspector]
    public int GetTargetListTimes;
    [HideInInspector]
    public List<GameObject> TargetObjList = new List<GameObject>();
    [HideInInspector]
    public List<float> TargetDisList = new List<float>();

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();

        SearchHelper.ClearMyEvent();
        SearchHelper.UpdateTargetEvent += WhenUpdateTargetListFromHelper;

        GetTargetListTimes = 0;
    }

    public virtual void WhenUpdateTargetListFromHelper(List<GameObject> targetList,List<float> distanceList)
    {//这里用于触发从helper传入信息时的一次性事件(one time do)
        TargetObjList = targetList;
        TargetDisList = distanceList;

        if (TargetObjList.Count>0)
        {
            GetTargetListTimes++;
            if (GetTargetListTimes==1)
            {
                WhenFirstTimeGetTargetList();
            }
        }
        else
        {
            GetTargetListTimes = 0;
        }
    }


    protected override void ExecuteAction()
    {
        SearchHelper.StartSearchingTarget();
        GetTargetListTimes = 0;
    }

    public override void FailureAction()
    {
        SearchHelper.StopSearchingTarget();
        TargetObjList.Clear(); TargetDisList.Clear();
        GetTargetListTimes = 0;
    }



    protected virtual void WhenFirstTimeGetTargetList()
    {
        //可供子类继承的函数，用于获取目标列表的第一时间执行的事件
    }

    protected virtual void EffectElementOfTargetList()
    {

    }    
}
