/*
 * Behavior tree variable for a list of enemies; each instance starts with its own empty list
 * rather than null.
 */
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime
{
    /// <summary> 行为树共享变量：敌人列表（如工厂型敌人召唤出的仍存活的仆从） </summary>
    [System.Serializable]
    public class SharedEnemyList : SharedVariable<List<Enemy>>
    {
        public SharedEnemyList()
        {
            Value = new List<Enemy>();
        }
    }
}
