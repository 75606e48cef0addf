/*
 * Base for per-action conditions. Init links the condition to an action and that action's passive
 * ability, and CheckCondition writes its result into IfPassCond.
 */
using UnityEngine;

namespace AbActCondt
{
    public class AbActCondition : MonoBehaviour
    {
        [HideInInspector]
        public BasicPassiveAbility MyPAb;
        [HideInInspector]
        public BasicAbAction MyAbAct;

        [HideInInspector]
        public bool IfPassCond;

        //激活
        public virtual void Init(BasicAbAction abAct)
        {
            this.MyAbAct = abAct;
            this.MyPAb = this.MyAbAct.RelativePAb;
        }

        /// <summary>
        /// 检测行为执行条件，结果写入IfPassCond
        /// </summary>
        public virtual void CheckCondition()
        {
            // The base check always fails; subclasses override it to pass.
            IfPassCond = false;
        }
    }
}
