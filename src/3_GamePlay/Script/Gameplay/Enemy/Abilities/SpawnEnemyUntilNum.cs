/*
 * Enemy summoning ability that counts spawns and runs a follow-up action once a target count is
 * reached. Each time the linked spawn action runs through this ability, its spawn count is added
 * to a running total. Its spawned enemies are appended to a list that is mirrored into the owner's
 * behaviour-tree variable when that variable exists. Ending and suspension reset the count but
 * keep the list. A death callback removes a dead summon from the list, but only when that variable
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;


namespace EnemyAbility
{
    public class SpawnEnemyUntilNum : BasicEnemyAbility
    {
        [Header("生成敌人，达到一定个数后自动结束技能")]
        [Tooltip("所关联的生成敌人的行为")]
        public AbActSpawnEnemy TheSpawnEnemyAct;

        public List<Enemy> HasSummonedAliveEnemyList = new List<Enemy>();

        [Tooltip("目标生成个数")]
        public int SpawnNum = 1;
        protected int CurNum;

        [Tooltip("在召唤完成后执行的action")]
        public BasicAbAction ActOnFinishSummon;

        public override void AssignRelativeObj<T>(T abOwner)
        {
            base.AssignRelativeObj(abOwner);
            CurNum = 0;
            HasSummonedAliveEnemyList.Clear();
        }

        public override void ExecuteAssignedMyAct(BasicAbAction theAct)
        {
            base.ExecuteAssignedMyAct(theAct);
            if (theAct == TheSpawnEnemyAct)
            {
                // Adds the action's configured spawn count. Example: a target of 3 with an action
                // spawning 2 reaches 2 and then 4, finishing on the second spawn.
                CurNum += TheSpawnEnemyAct.SpawnNum;
                for (int i = 0; i < TheSpawnEnemyAct.SpawnedEnemyList.Count; i++)
                {
                    HasSummonedAliveEnemyList.Add(TheSpawnEnemyAct.SpawnedEnemyList[i]);
                }

                // Written only if the tree declares the variable, so trees without it are left
                // untouched.
                global::BehaviorDesigner.Runtime.SharedVariable tempShareVar = MyEnemyOwner.MyBT.GetVariable("MySummonedPawnList");
                if (tempShareVar != null)
                {
                    MyEnemyOwner.MyBT.SetVariableValue("MySummonedPawnList", HasSummonedAliveEnemyList);
                }

                if (CurNum >= SpawnNum)
                {
                    OnFinishSummoning();
                }
            }
        }

        public override void EndAbility()
        {
            base.EndAbility();
            CurNum = 0;
        }

        protected virtual void OnFinishSummoning()
        {
            // With no follow-up configured, reaching the count does nothing further.
            if (ActOnFinishSummon == null)
            {
                return;
            }
            ActOnFinishSummon.ReadyToExeAction();
        }

        public override void SuspendAbility()
        {
            base.SuspendAbility();
            CurNum = 0;
        }

        public void OnMyEnemyDie(Enemy theEnemy)
        {
            BehaviorDesigner.Runtime.SharedVariable tempShareVar = MyEnemyOwner.MyBT.GetVariable("MySummonedPawnList");
            if (tempShareVar != null)
            {
                if (HasSummonedAliveEnemyList.Contains(theEnemy))
                {
                    HasSummonedAliveEnemyList.Remove(theEnemy);
                }

                MyEnemyOwner.MyBT.SetVariableValue("MySummonedPawnList", HasSummonedAliveEnemyList);
            }
        }

    }
}
