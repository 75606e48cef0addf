using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

/// <summary>
/// 本游戏使用的所有UI的最基础层级的类
/// </summary>
public class BasicUI : MonoBehaviour
{
    /// <summary>
    /// UI Type类别
    /// </summary>
    public enum TypeOfUI
    {
        /// <summary>
        /// Null is the default value, kept by any subclass that never assigns UIType.
        /// </summary>
        Null,
        ComplexBox,
        Texts,
        SingleButton,
    };
    /// <summary>
    /// 基础UI类型
    /// </summary>
    public TypeOfUI UIType;

    /// <summary>
    /// 要求供Spawn的对象池父类
    /// </summary>
    [HideInInspector]
    public SpawnPool UIPool;

    //仅Basic UI层级需要 子类要获取的

    /// <summary>
    /// 所有文本列表 不分层级 在Awake的时候进行赋值 如果该文本数量被修改了 可以重新赋值
    /// </summary>
    protected List<Text> TotalPropertyList = new List<Text>();

    //实例方法

    /// <summary>
    /// 当同对象池内的对象在被Spawn到场景时执行的方法 可以作为重置UI内属性的方法使用
    /// </summary>
    /// <param name="pool"></param>
    public virtual void OnSpawned(SpawnPool pool)
    {
        // UIPool is only set by a pool spawn. An instance placed directly in a scene keeps it
        // null, so code that despawns through UIPool needs a pooled spawn.
        UIPool = pool;
    }

    /// <summary>
    /// 当同对象池内的对象在被消失时 要执行的方法
    /// </summary>
    public virtual void OnDespawned()
    {

    }

    /// <summary>
    /// These are empty virtual hooks so subclasses can always call base.Awake, Start and Update.
    /// </summary>
    protected virtual void Awake()
    {
       
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }
}
