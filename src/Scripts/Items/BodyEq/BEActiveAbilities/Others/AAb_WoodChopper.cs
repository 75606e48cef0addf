/*
 * Holds two abilities. AAb_WoodChopper aims a saw launch at the cursor, scales the saw's damage
 * with strength, and turns on a suck flag at level 2 and an EMP on the saw's return at level 3.
 * AAb_DragToDesByWire fires a hook effect to the cursor target with a DOTween move, stretches a
 * wire effect after it, and dashes the owner once the hook lands. It ends when the owner is close
 * enough, overshoots or runs out of time.
 */
using UnityEngine;
using DG.Tweening;

namespace BodyEqAAb
{
    //1级技能——圆锯代替玩家，去距离内拉取敌人，2级电锯，每拉取一次敌人，获得10%豁免攻击条，3级返回时释放高伤EMP
    public class AAb_WoodChopper : BasicBEActiveAb
    {
        [Header("WoodChopper")]
        [Tooltip("最大射程")]
        public float MaxDis = 15f;
        [Tooltip("圆锯原地停留时间")]
        public float SawStayTime = 3f;
        [Tooltip("电锯伤害随强度提升率 ")]
        public float SawDmgUpRateByStrength = 0.005f;
        [Tooltip("")]
        public AbActBodyEqLaunchPro LaunchSawAct;
        [Tooltip("3级产生EMP Act")]
        public AbActBodyEqLaunchPro Lv3EMPAct;

        [HideInInspector]
        public float CurSawExtraDmgRate;
        /// <summary>
        /// Public so other code can read whether the level 2 pull is on.
        /// </summary>
        [HideInInspector]
        public bool IfOpenSawSuckFunc;

        protected bool IfOpenSawBackEMPFunc = false;

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            // The ray starts at the saw's launch point rather than at the owner.
            GetCursorTargetPosByRay(LaunchSawAct.AssignedLaunchPos.position, MaxDis);
        }

        public void OnSawBack()
        {
            // Public entry for the saw's return; the EMP fires only after the level 3 hook set the
            // flag.
            if (IfOpenSawBackEMPFunc)
            {
                Lv3EMPAct.ReadyToExeAction();
            }
        }
        //根据强度，改变圆锯的伤害
        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Strength 100 at the default 0.005 gives a 0.5 Increase rate for the saw.
            CurSawExtraDmgRate = MyPlayerOwner.CurAAbStrength * SawDmgUpRateByStrength;
            LaunchSawAct.UpdateDmgRateByAAb(AbActBodyEqLaunchPro.TypeOfPropRateByAAb.Increase, CurSawExtraDmgRate);
        }

        protected override void ChangeAAbFuncByLv1()
        {
            IfOpenSawSuckFunc = false;
            IfOpenSawBackEMPFunc = false;
        }

        protected override void ChangeAAbFuncByLv2()
        {
            IfOpenSawSuckFunc = true;
            IfOpenSawBackEMPFunc = false;
        }

        protected override void ChangeAAbFuncByLv3()
        {
            IfOpenSawSuckFunc = true;
            IfOpenSawBackEMPFunc = true;
        }
    }

    //1级技能——绳索拉向目的地
    public class AAb_DragToDesByWire : BasicBEActiveAb
    {
        [Header("通过绳索拉向目的地 本体无动画")]
        [Tooltip("")]
        public float MaxDistance = 10f;
        [Tooltip("可判为完成位移的距离")]
        public float JudgementDis = 1f;
        [Tooltip("绳索特效移动时间")]
        public float HookMoveTime = 0.3f;
        [Tooltip("最大运动时间(超出该时间仍未到位则强制停止)")]
        public float MaxMoveTime = 2f;

        [Tooltip("发射绳索头特效Act")]
        public AbActSpawnEffectObj HookEffectAct;
        [Tooltip("绳索特效Act")]
        public AbActSpawnEffectObj WireEffectAct;
        [Tooltip("绳索到达目标点位时特效Act")]
        public AbActSpawnEffectObj HookHitEffectAct;
        [Tooltip("位移act")]
        public AbAct_EngineTurningDash DashAct;
        [Tooltip("到达时特效Act")]
        public AbActSpawnEffectObj ArriveEffectAct;

        protected Vector3 DestinationPos;
        protected Vector3 towardDesVec;
        protected float passedTime;

        protected float CurDisBtwDest;
        protected float OriginDisOnStart;
        protected EffectAnimObj HookEffect;
        protected WireScaleEffect WireEffect;
        protected Tweener HookTw;

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            DestinationPos = GetCursorTargetPosByRay(MyBodyEqOwner.transform.position, MaxDistance);
            passedTime = 0;
            // Baseline for the overshoot check in CheckDisBtwDestination.
            OriginDisOnStart = Vector3.Distance(MyBodyEqOwner.transform.position, DestinationPos);

            HookEffectAct.ReadyToExeAction();
            HookEffect = HookEffectAct.SpawnedEffect;
            // Direction is measured from the hook's spawn point, not from the owner.
            towardDesVec = (DestinationPos - HookEffectAct.AssignedPos.position).normalized;//朝向目的地的向量 ，赋值给特效，进入释放动画
            HookEffect.SetEffectToward(towardDesVec);
            //绳索特效头朝向目的地进行移动
            HookTw = HookEffect.transform.DOMove(DestinationPos, HookMoveTime).OnComplete(() =>
            {
                StartToDashToDestination();//特效到位时开始执行位移
            });//开始进行移动

            WireEffectAct.ReadyToExeAction();
            WireEffect = WireEffectAct.SpawnedEffect.GetComponent<WireScaleEffect>();
            // The wire follows the hook's transform as it travels.
            WireEffect.GetWireData(HookEffect.transform);
        }

        //开始往目的地位移
        protected virtual void StartToDashToDestination()
        {
            // If the ability left InReleasing while the hook was flying, the hook's arrival is
            // ignored: no hit effect and no dash.
            if (SkillReleaseState != StateOfSkillRelease.InReleasing)
            {
                return;
            }
            HookHitEffectAct.ReadyToExeAction();
            // The hit effect is moved to the destination after it spawns.
            HookHitEffectAct.SpawnedEffect.transform.position = DestinationPos;//设定特效在目的地播放
            DashAct.ReadyToExeAction();
        }

        protected override void Update()
        {
            base.Update();
            //进入当前技能状态时，进行目标距离的实时计算，距离过近 换算作位置到达位置，否则强制结束
            switch (SkillReleaseState)
            {
                // Timer and distance checks run only while InReleasing, starting as soon as the
                // hook is fired; the timer runs first, so a timeout ends the ability even when the
                // owner has not arrived. If the cursor target is within JudgementDis of the owner,
                // the first frame already counts as arrival.
                case StateOfSkillRelease.InReleasing:
                    MoveTimer();
                    CheckDisBtwDestination();
                    break;
            }
        }

        protected void CheckDisBtwDestination()
        {
            CurDisBtwDest = Vector3.Distance(MyBodyEqOwner.transform.position, DestinationPos);
            if (CurDisBtwDest <= JudgementDis)
            {
                OnArrivedDestination();
            }
            else if (CurDisBtwDest > OriginDisOnStart * 1.25f)//反方向穿过目标点时
            {
                OnArrivedDestination();
            }
        }

        //到达目的地时
        protected virtual void OnArrivedDestination()
        {
            // Reset so the next cast's timer starts from zero.
            passedTime = 0;
            StopMovingToDest();
            ArriveEffectAct.ReadyToExeAction();
            CompleteActiveAb();
        }

        //停止向目的地移动
        protected virtual void StopMovingToDest()
        {
            // After the first stop the tween is null, so a later stop skips it.
            if (HookTw != null)
            {
                HookTw.Kill();
                HookTw = null;//Tween参数设为空
            }
            DashAct.FailureAction();
            DashAct.DashCompleted();
            // Also halts the owner's motor drive, so the dash's momentum does not carry on.
            MyPlayerOwner.StopMoving();//停止玩家的马达驱动力
            //动画播放相关
            HookEffectAct.FailureAction();
            WireEffectAct.FailureAction();
        }

        //自身独立计时器
        protected void MoveTimer()
        {
            passedTime += Time.deltaTime;
            // With MaxMoveTime 2 at 60 frames per second, this fires after about 120 frames.
            if (passedTime >= MaxMoveTime)
            {
                OnArrivedDestination();
            }
        }

        //技能被打断的实现方法
        public override void SuspendAbility()
        {
            base.SuspendAbility();
            // Stops movement and effects but plays no arrival effect and does not complete the
            // ability.
            StopMovingToDest();
        }
    }

}
