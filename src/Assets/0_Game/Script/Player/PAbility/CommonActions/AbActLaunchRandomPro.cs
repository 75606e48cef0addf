/*
 * A launch action that adds nothing to AbActLaunchProByFallout.
 */
using UnityEngine;
/// <summary>
/// 发射一个随机生成的一个发射物(类型不同，属性不同)
/// </summary>
public class AbActLaunchRandomPro : AbActLaunchProByFallout
{
    public AbActLaunchRandomPro()
    {

    }
}
