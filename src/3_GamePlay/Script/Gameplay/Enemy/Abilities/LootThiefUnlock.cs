/*
 * Unlock ability for a loot thief enemy. Execution starts unlocking and suspension exits it. Each
 * completed unlock finishes the unlock and readies one random action that has not been used yet.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EnemyAbility
{
    public class LootThiefUnlock : BasicEnemyAbility
    {
        [HideInInspector]
        public LootBoxThief MyLootThief;

        protected List<int> CanUseActIndexList = new List<int>();

        public override void AssignRelativeObj<T>(T abOwner)
        {
            base.AssignRelativeObj(abOwner);
            MyLootThief = MyEnemyOwner.GetComponent<LootBoxThief>();
            // Rebuilt on each assignment so that every action index is available again.
            CanUseActIndexList.Clear();
            for (int i = 0; i < EnemyAbActionList.Count; i++)
            {
                CanUseActIndexList.Add(i);
            }
        }


        protected override void ExeAbilityFunc()
        {
            base.ExeAbilityFunc();
            MyLootThief.EnterUnlocking();
        }

        public override void EndAbility()
        {
            base.EndAbility();
            MyLootThief.CompleteUnlock();
            // The drawn index is removed afterwards. With three actions, the first three
            // completions use each action once in random order.
            int tempIndex = CanUseActIndexList[Random.Range(0, CanUseActIndexList.Count)];
            EnemyAbActionList[tempIndex].ReadyToExeAction();

            CanUseActIndexList.Remove(tempIndex);
        }

        public override void SuspendAbility()
        {
            base.SuspendAbility();
            MyLootThief.ExitUnlocking();
        }
    }
}
