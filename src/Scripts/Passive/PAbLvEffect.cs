/*
 * Plain data holder for one level of a passive ability: trigger timing, the main action's chance,
 * the actions to run, and buff values with a layer cap. It has no behaviour; other code reads its
 * public fields.
 */
using System.Collections.Generic;
using UnityEngine;

//被动技在某等级下的效果配置中心
public class PAbLvEffect : MonoBehaviour
{
    //行为部分中仅能存在挂载在本GameObj下的 子类对象
    //本类有很多参数由外部对象定义这里仅是作为通用性半成品类参数存在  

    //##会临时赋值，可以初始化也可以不初始化
    [Tooltip("代表此是第几级，不参与实际判定")]
    public int PAbLvIndex;

    [Header("PAb 触发机制相关数据")]
    [Tooltip("该等级PAb的 CD时间")]
    public float OriCDTime;
    [Tooltip("间歇作用的间隔时间")]
    public float BreakWorkTime;
    [Tooltip("主行为触发几率")]
    public float MainActTriggerChance = 1f;//主行为触发概率

    [Header("被动技能各Lv所执行的Actions")]
    [Tooltip("主行为")]
    public BasicAbAction MainAction;
    [Tooltip("附带行为")]
    public List<BasicAbAction> AddiActionList;

    //---★★★★——临时参数们——★★★★---//
    //具体使用哪个不由本类决定，这里仅是作为通用性半成品类参数存在  
    [Header("LTW属性型相关")]
    [Tooltip("LTW型该等级的各buff属性值")]
    public List<float> LTWBuffValueThisLv;
    [Tooltip("若是叠层数的LTW型，该等级的最大层数")]
    public int MaxLTWLayers;
}
