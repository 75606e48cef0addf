/*
 * Runs an action named by an animation event on whichever trap ability claims it. ActionList and
 * AbilitiesList are both filled in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TrapAbility
{
    public class TrapAnimEvent : MonoBehaviour
    {
        // 所有在AnimationEvent中注册的act
        public List<BasicAbAction> ActionList = new List<BasicAbAction>();
        // 所有在动画中注册act的目标槽位(与act每项一一对应)
        public List<BasicTrapAbility> AbilitiesList = new List<BasicTrapAbility>();
        //
        public void ExecuteAction(int index)
        {
            // Abilities are tried in list order, and the first one that returns true stops the
            // search. If none claims the action, nothing happens. index must be valid for
            // ActionList.
            for (int i = 0; i < AbilitiesList.Count; i++)
            {
                if (AbilitiesList[i].FindAndExecute(ActionList[index]))
                {
                    break;
                }
            }
        }
        //
        public void FailAction(int index)
        {
            // This uses the same first-claim search as ExecuteAction but fails the action instead.
            for (int i = 0; i < AbilitiesList.Count; i++)
            {
                if (AbilitiesList[i].FindAndFailAction(ActionList[index]))
                {
                    break;
                }
            }
        }
    }
}
