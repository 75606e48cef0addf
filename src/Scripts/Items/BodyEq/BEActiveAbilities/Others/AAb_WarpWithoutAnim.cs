/*
 * Runs a warp as a timed chain: activation starts the hide action and subscribes to its
 * hide-complete event, and that event starts a coroutine. The coroutine waits WarpDelayTime, fires
 * the warp and effect actions, then after ShowSelfDelayTime ends the hidden state and, 0.05 s
 * later, completes the ability. With defaults the ability completes about 0.75 s after hiding
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace BodyEqAAb
{//漂移跳转
//立刻隐身，立刻释放特效，0.5s后进行 瞬间移动，随后现身
    public class AAb_WarpWithoutAnim : BasicBEActiveAb
    {
        [Header("无动画的 Warp 技能")]
        [Tooltip("隐身act")]
        public AbActAvaHideSelf HideSelfAct;
        [Tooltip("跃迁act")]
        public AbActBodyEq_Trans_Warp WarpAct;
        [Tooltip("跃迁完成特效act")]
        public AbActSpawnEffectObj SpawnEffectAct;
        [Tooltip("跃迁延迟时间")]
        public float WarpDelayTime = 0.5f;
        [Tooltip("现身延迟时间")]
        public float ShowSelfDelayTime = 0.2f;

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            HideSelfAct.ReadyToExeAction();//执行隐身动作
            HideSelfAct.OnHideCompleteEvent += StartDelayWarp;//隐身完成后进行委托调用，将技能执行时长交由隐身时长决定
        }

        //开始延迟性跃迁
        protected void StartDelayWarp()
        {
            StartCoroutine(DelayThenWarp());
        }

        //延迟一定时间后再执行 Warp以及 Warp动画-距离执行实际上取决于隐身时长
        protected IEnumerator DelayThenWarp()
        {
            // Waits in scaled game time, so a paused time scale also pauses the warp.
            yield return new WaitForSeconds(WarpDelayTime);
            WarpAct.ReadyToExeAction();
            SpawnEffectAct.ReadyToExeAction();
            StartCoroutine(DelayShowSelf());//并进行延时现身
        }

        //延迟现身
        protected IEnumerator DelayShowSelf()
        {
            yield return new WaitForSeconds(ShowSelfDelayTime);
            // Ending the hide action brings the owner back into view before the ability completes.
            HideSelfAct.FailureAction();
            yield return new WaitForSeconds(0.05f);//模拟VFX的现身表现时间
            CompleteActiveAb();
        }
    }
}
