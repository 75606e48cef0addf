/*
 * Hides the owner avatar when executed and shows it again when the action fails or is suspended.
 * ExecuteAction calls CancleColorFlashOnHited when the owner is an enemy, plays the optional enter
 * effect and sound, and hides over TimeForEnterHide. It then starts a coroutine that raises the
 * hide-complete event after the same delay, and calls FailAllActKeepRelateWithMe on the owner.
 * FailureAction shows the owner over TimeForExitHide and raises the show-complete event through a
 * coroutine. SuspendAction shows the owner at once and raises the event immediately.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbActAvaHideSelf : BasicAbAction
{
    //用于目标角色 隐去自己的行动

    [Header("隐身")]
    [Tooltip("进入隐身时的特效（若需要）")]
    public GameObject EnterHideEffectPre;
    [Tooltip("进入隐身时音效（若有）")]
    public GameObject EnterHideSFXPre;
    [Tooltip("进入所需 时长")]
    public float TimeForEnterHide;

    [Tooltip("离开隐身时的特效（若需要）")]
    public GameObject ExitHideEffectPre;
    [Tooltip("离开隐身时音效（若有）")]
    public GameObject ExitHideSFXPre;
    [Tooltip("离开所需 时长")]
    public float TimeForExitHide;

    protected override void ExecuteAction()
    {
        if (MyEnemy)
        {
            MyEnemy.CancleColorFlashOnHited();
        }
        // Handlers are added on every execution. Each event is set to null after it is raised, so
        // each subscription fires at most once.
        OnHideCompleteEvent += OnHideComplete;
        OnShowCompleteEvent += OnShowComplete;

        if (EnterHideEffectPre)
        {
            SpawnEffectAtSpecPos(EnterHideEffectPre, MyAvaOwner.transform, TypeOfEffectRenderSort.CoverOwner);
        }
        if (EnterHideSFXPre)
        {
            AudioManager.PlaySoundEffect(EnterHideSFXPre, MyAvaOwner.transform.position);
        }

        MyAvaOwner.HideCharacter(TimeForEnterHide);

        StartCoroutine(WaitForHideComplete());

        //将执行过程中所有相关AB执行失败
        MyAvaOwner.FailAllActKeepRelateWithMe();
    }

    public delegate void OnHideCompleteDelegate();
    public event OnHideCompleteDelegate OnHideCompleteEvent;
    protected virtual IEnumerator WaitForHideComplete()
    {
        // Waits the same time that was passed to HideCharacter, so the event follows the end of
        // the hide.
        yield return new WaitForSeconds(TimeForEnterHide);
        if (OnHideCompleteEvent!=null)
        {
            OnHideCompleteEvent.Invoke();
            OnHideCompleteEvent = null;
        }
    }

    public delegate void OnShowCompleteDelegate();
    public event OnShowCompleteDelegate OnShowCompleteEvent;

    protected virtual IEnumerator WaitForShowComplete()
    {
        yield return new WaitForSeconds(TimeForExitHide);
        if (OnShowCompleteEvent != null)
        {
            OnShowCompleteEvent.Invoke();
            OnShowCompleteEvent = null;
        }
    }

    protected void OnHideComplete()
    {

    }

    protected void OnShowComplete()
    {

    }

    public override void FailureAction()
    {
        //使用完毕后再显示出来
        if (ExitHideEffectPre)
        {
            SpawnEffectAtSpecPos(ExitHideEffectPre, MyAvaOwner.transform, TypeOfEffectRenderSort.CoverOwner);
        }
        if (ExitHideSFXPre)
        {
            AudioManager.PlaySoundEffect(ExitHideSFXPre, MyAvaOwner.transform.position);
        }

        MyAvaOwner.ShowCharacter(TimeForExitHide);

        StartCoroutine(WaitForShowComplete());
    }

    public override void SuspendAction()
    {
        if (ExitHideEffectPre)
        {
            SpawnEffectAtSpecPos(ExitHideEffectPre, MyAvaOwner.transform, TypeOfEffectRenderSort.CoverOwner);
        }
        if (ExitHideSFXPre)
        {
            AudioManager.PlaySoundEffect(ExitHideSFXPre, MyAvaOwner.transform.position);
        }

        // A zero duration shows the owner at once, so the show event is raised here directly
        // instead of through WaitForShowComplete.
        MyAvaOwner.ShowCharacter(0f);
        if (OnShowCompleteEvent != null)
        {
            OnShowCompleteEvent.Invoke();
            OnShowCompleteEvent = null;
        }
    }

}
