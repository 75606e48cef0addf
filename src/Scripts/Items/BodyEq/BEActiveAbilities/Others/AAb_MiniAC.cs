/*
 * Releases a swarm of flying vehicles from a summon action, sends a flight flag to the cursor,
 * tracks which vehicles are out and which are recycled, and forwards the flag's targets to them.
 * AssignRelativeObj subscribes to the summon action's per-spawn and completion events, and
 * OnMyBodyEqBeUnload removes those handlers. ExecuteActiveAb resets lists and flags before any
 * vehicle appears; each spawn adds to the active list, and completion of spawning closes the cabin
 * and broadcasts the current target. RecycleFV moves vehicles from the active to the recycled list
 * until their count matches the spawned count, which ends the cycle. A forced recall runs on total
 * failure and on entering the machine lab, while suspension only sends the flag home and halts
 * fire.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BodyEqAAb
{
    //持续召唤无人机，发射数量宏观看持续编队回收，微观看飞机各自状态
    public class AAb_MiniAC : BasicBEActiveAb
    {
        [Header("MiniAC")]
        [Tooltip("1级时无人机个数")]
        public int FvNumOfLv1 = 6;
        [Tooltip("2级时释放飞机数量")]
        public int FvNumOfLv2 = 12;
        [Tooltip("最远释放半径")]
        public float MaxReleaseRadius = 15f;
        [Tooltip("航向目的地标识")]
        public FlightFlagOfAC FlightFlag;
        [Tooltip("航标持续时间初始值")]
        public float FlightFlagLastTime = 8f;//航标持续时间

        [Tooltip("持续召唤无人机act")]
        public AbActSummonAm KeepSummonFvAct;
        [Tooltip("播放关闭舱门动画act")]
        public Act_BodyEqPlayTargetAnim CloseCabinAct;

        //当前有工作状态的无人机
        [HideInInspector]
        public List<MiniACFlyingVehicle> MyActivedFVList = new List<MiniACFlyingVehicle>();
        [HideInInspector]
        public List<MiniACFlyingVehicle> MyRecycledFVList = new List<MiniACFlyingVehicle>();
        [HideInInspector]
        public GameObject TargetObj;
        [HideInInspector]
        public Vector3 TargetPos;
        /// <summary>
        /// False from activation until OnRecycledAllFv runs; while false, ForceRecycleAllFv does
        /// the recall, and once true it only sends the flag back.
        /// </summary>
        [HideInInspector]
        public bool HasNormalReturn = true;//是否为正常回收飞机
        /// <summary>
        /// Set only when spawning completes with at least one vehicle out; until then
        /// ReceiveTargetFromFlag just stores the target, and the completion broadcast delivers it.
        /// </summary>
        [HideInInspector]
        public bool AllFvHasReleased = false;
        [HideInInspector]
        public Vector3 FvForwardVec;
        /// <summary>
        /// Guards StopAllFvFireAndFindNextObj so the flag's search starts once per lost target;
        /// ReceiveTargetFromFlag clears it.
        /// </summary>
        [HideInInspector]
        public bool NeedToFindNewTarget;
        [HideInInspector]
        public float OriFlagLastTime = 8f;//航标持续时间初始值
        /// <summary>
        /// Number of vehicles spawned this cast; RecycleFV compares the recycled count against it
        /// to detect the end of the cycle.
        /// </summary>
        protected int spawnedFvNum;
        protected int FvTargetSummonNum;
        protected MiniACFlyingVehicle spawnedFvThisTime;
        [HideInInspector]
        public bool BombingPermitOfLv3;

        protected override void InitOriginProp()
        {
            //上层主动技原始数据初始化
            base.InitOriginProp();

            //初始时 尝试先设定航标持续时间
            FlightFlagLastTime = (FlightFlagLastTime < 5f) ? 5f : FlightFlagLastTime;
            // Keeps the clamped value as the base that strength adds to; with the minimum above, a
            // configured 3 s becomes 5 s, while 8 s stays 8 s.
            OriFlagLastTime = FlightFlagLastTime;

            // Starts at the level 1 count until a level hook overwrites it.
            KeepSummonFvAct.TargetSummonNum = FvNumOfLv1;//尝试设定数值
        }

        public override void AssignRelativeObj<T>(T abOwner)
        {
            base.AssignRelativeObj<T>(abOwner);
            // Each call adds one subscription; OnMyBodyEqBeUnload removes them again.
            KeepSummonFvAct.EachAmSummonedEvent += OnEachFcSpawned;
            KeepSummonFvAct.OnActCompletedEvent += OnAllFvSpawned;
        }

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            TargetPos = GetCursorPosInMaxRange(MaxReleaseRadius);
            FlightFlag.gameObject.SetActive(true);//航标激活
            // Unparented so the flag keeps its world position instead of following the owner's
            // transform.
            FlightFlag.transform.parent = null;
            FlightFlag.InitData();
            FlightFlag.StartSearchWork();
            spawnedFvThisTime = null;//置空

            MyActivedFVList.Clear();
            MyRecycledFVList.Clear();
            spawnedFvNum = 0;//目标个数实时变化
            AllFvHasReleased = false;
            // Marks a cycle in progress so a forced recall before the vehicles return will call
            // them back.
            HasNormalReturn = false;
        }
        //该次技能每生成一个召唤物时触发 act脚本的内部行为 
        protected void OnEachFcSpawned()
        {
            //刚刚召唤的这个FV
            spawnedFvThisTime = KeepSummonFvAct.SpawnedAMThisTime.GetComponent<MiniACFlyingVehicle>();
            MyActivedFVList.Add(spawnedFvThisTime);
            // Tracks the active list's size as each vehicle arrives, e.g. after the sixth spawn at
            // level 1 it is 6.
            spawnedFvNum = MyActivedFVList.Count;//目标个数实时变化
        }
        //生成全部飞机时
        protected void OnAllFvSpawned()
        {
            // If the skill has already stopped, completion does nothing: the cabin stays open and
            // AllFvHasReleased stays false.
            if (SkillReleaseState == StateOfSkillRelease.NotWorking)
            {
                return;
            }
            // Both branches close the cabin; only with vehicles out are the release flag set and
            // the target broadcast.
            if (MyActivedFVList.Count > 0)
            {
                CloseCabinAct.ReadyToExeAction();//播放舱门关闭动画
                AllFvHasReleased = true;//所有飞机都被释放出去了
                BroadcastNewTargetToAllFv();//需要广播目标
                // Empties the recycled list so RecycleFV's count for this flight starts at zero.
                MyRecycledFVList.Clear();//重置回收飞机列表
            }
            else
            {
                CloseCabinAct.ReadyToExeAction();//播放舱门关闭动画
                return;
            }
        }
        //航标接收到目标时
        public void ReceiveTargetFromFlag(GameObject go)
        {
            NeedToFindNewTarget = false;
            TargetObj = go;//设置目标
            // The flag jumps to where the target is at this moment.
            FlightFlag.transform.position = TargetObj.transform.position;//航标位置转移到新目标位置
            if (AllFvHasReleased)//全释放后才广播
            {
                BroadcastNewTargetToAllFv();//将目标广播至所有Fv，否则 Fv内部若为null则允许搜索
            }
        }
        //向所有飞机发送新目标
        public void BroadcastNewTargetToAllFv()
        {
            if (TargetObj == null)//若空则不作任何动作
            {
                return;
            }
            // Every active vehicle gets the same target object.
            for (int i = 0; i < MyActivedFVList.Count; i++)
            {
                MyActivedFVList[i].ReceiveNewTargetFromAC(TargetObj);
            }
        }
        //回收某个飞机
        public void RecycleFV(MiniACFlyingVehicle fv)
        {
            fv.AMCalledBack();
            MyActivedFVList.Remove(fv);
            MyRecycledFVList.Add(fv);
            // Exact match ends the cycle: with 12 spawned, the twelfth recycle triggers
            // OnRecycledAllFv. List.Add accepts duplicates, so recycling the same vehicle twice
            // counts it twice.
            if (MyRecycledFVList.Count == spawnedFvNum)//全部回收完成后
            {
                OnRecycledAllFv();
            }
        }
        //完成回收全部飞机后
        public void OnRecycledAllFv()
        {
            // Leaves the swarm in the idle state: nothing active, no broadcasts, and a later
            // forced recall only returns the flag.
            MyActivedFVList.Clear();//置空全部飞机
            FlightFlag.CancleReturnTimer();//重置航标回去计时
            HasNormalReturn = true;
            AllFvHasReleased = false;
        }

        //停止所有飞机开火(并不取消飞机程序)
        public void StopAllFvFire()
        {
            // Only clears fire orders and targets; the vehicles stay in the active list and are
            // not recalled.
            for (int i = 0; i < MyActivedFVList.Count; i++)
            {
                MyActivedFVList[i].FireCmd = false;//修改开火指令
                MyActivedFVList[i].MyTargetObj = null;//置空目标
                MyActivedFVList[i].CurTargetEnermy = null;//置空目标
            }
        }
        //停止开火并寻找下一目标
        public void StopAllFvFireAndFindNextObj()
        {
            StopAllFvFire();
            // Only the first call starts a search; repeated calls while a search runs just stop
            // fire again.
            if (!NeedToFindNewTarget)//当前不需要下一目标
            {
                NeedToFindNewTarget = true;//修改指令
                FlightFlag.StartSearchWork();//启动航标的搜索功能
            }
        }
        //强制回收全体飞机(用于技能中断时)
        public void ForceRecycleAllFv()
        {
            FlightFlag.ReturnToBase();//航标回母体
            // Skips the vehicle recall when the cycle already ended normally, so vehicles are not
            // called back twice.
            if (!HasNormalReturn)
            {
                for (int i = 0; i < MyActivedFVList.Count; i++)
                {
                    // Null entries, including destroyed Unity objects, are dropped without a
                    // callback.
                    if (MyActivedFVList[i] != null)
                    {
                        MyRecycledFVList.Add(MyActivedFVList[i]);
                        MyActivedFVList[i].AMCalledBack();//若生成了 Fv，则直接设定同化
                    }
                }
                MyActivedFVList.Clear();//置空
                // This sets HasNormalReturn to true, so a second forced recall only returns the
                // flag.
                OnRecycledAllFv();
            }
        }
        //技能被外界中断后的附带动作
        protected override void SubFuncOnSkillSuspended()
        {
            // Only before the full swarm is out does suspension send the flag home and halt fire;
            // once released, the vehicles carry on.
            if (!AllFvHasReleased)//尚未生命结束
            {

                FlightFlag.ReturnToBase();//航标回母体
                StopAllFvFire();
            }
        }

        public override void TotalFailureAbility()
        {
            base.TotalFailureAbility();
            ForceRecycleAllFv();//强制回收全部 Fv
        }
        //根据自身强度改变航标持续时间
        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Float division: strength 60 adds 1 s, so a base of 8 s becomes 9 s, and strength 120
            // gives 10 s.
            FlightFlagLastTime = this.OriFlagLastTime + MyPlayerOwner.CurAAbStrength / 60.0f;
        }

        protected override void ChangeAAbFuncByLv1()
        {
            KeepSummonFvAct.TargetSummonNum = FvNumOfLv1;
            KeepSummonFvAct.SummonBreakTime = 0.3f;
            BombingPermitOfLv3 = false;
        }

        protected override void ChangeAAbFuncByLv2()
        {
            KeepSummonFvAct.TargetSummonNum = FvNumOfLv2;
            // Levels 2 and 3 summon the larger count with a shorter break time, 0.18 against 0.3
            // at level 1.
            KeepSummonFvAct.SummonBreakTime = 0.18f;
            BombingPermitOfLv3 = false;
        }

        protected override void ChangeAAbFuncByLv3()
        {
            KeepSummonFvAct.TargetSummonNum = FvNumOfLv2;
            KeepSummonFvAct.SummonBreakTime = 0.18f;
            BombingPermitOfLv3 = true;
        }
        //玩家切换到Machine界面时调用 LC
        public override void OnPlayerEnterMachineLab()
        {
            base.OnPlayerEnterMachineLab();
            ForceRecycleAllFv();//强制回收全部 Fv
        }
        //该预制eq从玩家底盘卸载时
        public override void OnMyBodyEqBeUnload()
        {
            base.OnMyBodyEqBeUnload();
            KeepSummonFvAct.EachAmSummonedEvent -= OnEachFcSpawned;
            KeepSummonFvAct.OnActCompletedEvent -= OnAllFvSpawned;
        }
    }
}
