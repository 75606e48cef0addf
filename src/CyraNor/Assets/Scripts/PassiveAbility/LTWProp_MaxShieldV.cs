using UnityEngine;

/// <summary>
/// LTW属性之最大护盾值的设置
/// </summary>
public class LTWProp_MaxShieldV : LTWPropertyPAb
{
    /// <summary>
    /// Adds no behaviour of its own; all work comes from LTWPropertyPAb.
    /// </summary>
    public LTWProp_MaxShieldV() { }
}
