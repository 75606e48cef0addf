/*
 * Enemy ability that hides the enemy, waits out an invisibility time, warps it and reveals it.
 * Execution rebinds the hide and show completion events. On the tween path it readies the hide
 * action; on the anim-event path it only hides a separate weapon. Hide completion starts the
 * timer. The timer's end readies the warp, fails the hide action and, on the anim-event path,
 * plays the reveal animation. The logic collider can be disabled for the span of the ability.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EnemyAbility
{
    public class EnemyAb_InvisibleWarp : BasicEnemyAbility
    {
        [Header("隐身 传送")]
        [Tooltip("")]
        public AbActEnemyWarp WarpAction;

        [Tooltip("进入传送的方式")]
        public TypeOfExeWarp ExeWarpType;

        [Tooltip("隐身action")]
        public AbActAvaHideSelf Act_HideSelf;

        [Tooltip("现身时 要执行的动画转换Action")]
        public AbActEnemyPlayTargetAnim ActTransAnim;

        [Tooltip("不可见状态持续时长")]
        public float InvisibleKeepTime;
        protected float invisibleLastTime;

        protected Coroutine m_InviTimer;

        [Tooltip("技能期间是否关闭逻辑碰撞器")]
        public bool IfCloseLogicCollDuringAb = true;

        protected override void InitOriginProp()
        {
            base.InitOriginProp();
            // Forces invincibility on for this ability whatever the inspector sets.
            InvincibleDuringAb = true;
        }

        protected override void ExeAbilityFunc()
        {
            base.ExeAbilityFunc();
            // Removing each handler before adding it keeps every handler subscribed once across
            // repeated executions.
            Act_HideSelf.OnHideCompleteEvent -= OnHideComplete;
            Act_HideSelf.OnShowCompleteEvent -= OnShowComplete;
            Act_HideSelf.OnHideCompleteEvent += OnHideComplete;
            Act_HideSelf.OnShowCompleteEvent += OnShowComplete;
            switch (ExeWarpType)
            {
                case TypeOfExeWarp.ByAlphaTween:
                    Act_HideSelf.ReadyToExeAction();
                    break;
                case TypeOfExeWarp.ByAnimEvent:

                    // The separate weapon is hidden by hand only when no weapon animation state
                    // name is assigned.
                    if (MyEnemyOwner.IndieWeaponObj && TargetIndiWeaponAnimStateName == string.Empty)
                    {
                        MyEnemyOwner.IndieWeaponObj.HideIndieWeapon();
                    }
                    break;
            }

            if (IfCloseLogicCollDuringAb)
            {
                MyEnemyOwner.LogicCollider.SetActive(false);
            }
        }

        public void OnHideComplete()
        {
            // Stopping any running timer first keeps only a single timer active.
            if (m_InviTimer != null)
            {
                StopCoroutine(m_InviTimer);
            }
            m_InviTimer = StartCoroutine(InvisibleTimer());
        }

        protected IEnumerator InvisibleTimer()
        {
            // Adds frame time after each yield. Example: a keep time of 1 at 60 fps waits about 60
            // frames.
            while (invisibleLastTime < InvisibleKeepTime)
            {
                yield return null;
                invisibleLastTime += Time.deltaTime;

            }
            // Reset before the warp so that the next invisibility counts from zero.
            invisibleLastTime = 0;
            m_InviTimer = null;
            WarpAction.ReadyToExeAction();
            Act_HideSelf.FailureAction();
            switch (ExeWarpType)
            {
                case TypeOfExeWarp.ByAlphaTween:
                    break;
                case TypeOfExeWarp.ByAnimEvent:
                    ActTransAnim.ReadyToExeAction();
                    break;
            }

        }

        public void OnShowComplete()
        {
            // On the tween path, showing ends the ability. On the anim-event path it only restores
            // the separate weapon, under the same condition that was used to hide it.
            switch (ExeWarpType)
            {
                case TypeOfExeWarp.ByAlphaTween:
                    EndAbility();
                    break;
                case TypeOfExeWarp.ByAnimEvent:
                    if (MyEnemyOwner.IndieWeaponObj && TargetIndiWeaponAnimStateName == string.Empty)
                    {
                        MyEnemyOwner.IndieWeaponObj.ShowIndieWeapon();
                    }
                    break;
            }
        }

        public override void EndAbility()
        {
            base.EndAbility();
            // Re-enables the collider that execution disabled under the same flag.
            if (IfCloseLogicCollDuringAb)
            {
                MyEnemyOwner.LogicCollider.SetActive(true);
            }
        }

        public override void SuspendAbility()
        {
            base.SuspendAbility();
            // Unbinding the events and stopping the timer keep a suspended ability from warping or
            // ending later through these handlers.
            Act_HideSelf.OnHideCompleteEvent -= OnHideComplete;
            Act_HideSelf.OnShowCompleteEvent -= OnShowComplete;
            if (m_InviTimer != null)
            {
                StopCoroutine(m_InviTimer);
                m_InviTimer = null;
            }
            Act_HideSelf.SuspendAction();
            if (IfCloseLogicCollDuringAb)
            {
                MyEnemyOwner.LogicCollider.SetActive(true);
            }

        }

        /// <summary>
        /// Selects the branch taken by execution, by the timer's end and by show completion.
        /// </summary>
        public enum TypeOfExeWarp
        {
            ByAlphaTween = 0,
            ByAnimEvent = 1
        }
    }
}
