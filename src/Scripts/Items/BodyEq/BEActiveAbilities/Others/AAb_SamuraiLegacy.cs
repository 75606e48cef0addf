/*
 * On completion of the active ability, summons one or two blade automata through a summon action
 * and records each in a list; the level hooks also switch the slash projectile prefab the launch
 * action uses. Blades leave the list through WhenFkCallBack, and unloading the equipment calls
 * back every remaining blade. Ability strength lowers the electricity cost.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace BodyEqAAb
{
    //召唤Poa出生时的1 ~2把长刀切割（剑居术型，并非钢玩家主人攻击时的水平横斩，是横上竖下斩）
    public class AAb_SamuraiLegacy : BasicBEActiveAb
    {
        [Tooltip("斩击Pro01 Prefab")]
        public GameObject MSlashPro01;
        [Tooltip("斩击Pro02 Prefab")]
        public GameObject MSlashPro02;
        [Tooltip("Eq发射Pro Action")]
        public AbActBodyEqLaunchPro LaunchProAct;
        [Tooltip("召唤无人机Action")]
        public AbActSummonAm SummonAmAct;

        [Header("SamuraiLegacy")]
        [Tooltip("每一点强度耗电量减少比率")]
        public float ElecReduceRate = 0.002f;

        /// <summary>
        /// Filled in CompleteActiveAb and shrunk only by WhenFkCallBack.
        /// </summary>
        protected List<Automata> ActivedKatanaList = new List<Automata>();//召唤出来的当前实例化的刀剑
        protected int CurCallNumOfBlade = 1;//当前释放数量

        public override void CompleteActiveAb()
        {
            base.CompleteActiveAb();
            // Each pass runs the summon action and reads its latest spawn, so at level 3 the
            // action runs twice and both blades are recorded.
            for (int i = 0; i < CurCallNumOfBlade; i++)
            {
                SummonAmAct.ReadyToExeAction();
                ActivedKatanaList.Add(SummonAmAct.SpawnedAMThisTime);//刀剑列表添加一个新刀剑
            }
        }
        //某 Am本体调用此方法
        public void WhenFkCallBack(Automata fk)
        {
            // An automaton that is not in the list is ignored.
            if (ActivedKatanaList.Contains(fk))
            {
                ActivedKatanaList.Remove(fk);//我方刀剑管理器移除该刀剑
            }
        }

        //回收所有剑的方法
        public void RecycleAllBlades()
        {
            // The loop always reads index 0 and ends only when the list is empty, so it depends on
            // each AMCalledBack leading to WhenFkCallBack removing that blade.
            while (ActivedKatanaList.Count != 0)
            {
                Automata fk = ActivedKatanaList[0];
                fk.AMCalledBack();//同化该刀剑
            }
        }
        //根据【每一点强度减少的比率】更新消耗电量
        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Strength 100 at the default 0.002 gives a void rate of 0.2.
            float rEFinalUsedVoidRate = MyPlayerOwner.CurAAbStrength * ElecReduceRate;

            UpdateLocalElecCostVoidRate(rEFinalUsedVoidRate);//更改最终消耗电量为打折后的值
        }

        protected override void ChangeAAbFuncByLv1()
        {
            //根据不同的级数更换预制体、释放数量
            LaunchProAct.TheProPre = MSlashPro01;
            CurCallNumOfBlade = 1;//释放个数
        }

        protected override void ChangeAAbFuncByLv2()
        {
            LaunchProAct.TheProPre = MSlashPro02;
            CurCallNumOfBlade = 1;
        }

        protected override void ChangeAAbFuncByLv3()
        {
            LaunchProAct.TheProPre = MSlashPro02;
            CurCallNumOfBlade = 2;
        }


        //该预制eq从玩家底盘卸载时，仅在玩家主动拆卸时被调用，该事件与换槽位不冲突-已确认
        public override void OnMyBodyEqBeUnload()
        {
            base.OnMyBodyEqBeUnload();
            RecycleAllBlades();
        }
    }
}
