/*
 * Behavior tree variable for a list of floats; each instance starts with its own empty list rather
 * than null.
 */
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime
{
    /// <summary> 行为树共享变量：浮点数列表（如雷达搜索到的各目标的距离） </summary>
    [System.Serializable]
    public class SharedFloatList : SharedVariable<List<float>>
    {
        public SharedFloatList()
        {
            Value = new List<float>();
        }
    }
}
