/*
 * Base for objects the player uses by standing in a trigger. A collider on layer 10 entering marks
 * the object Actived and shows its outline and key tip. Then, for ActiveTrigger, it becomes the
 * player's current interact object; for PassiveTrigger, the interaction fires at once. Leaving
 * reverses this. OnBeInteracted and PassiveTriggerFunc check state, cooldown, CanInteract and
 * CheckInteractCondition, start the EnterCD coroutine and then call ActualInteractFunc, the hook
 * subclasses extend.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractiveObj : BasicObj
{
    public enum StateOfInterObj
    {
        Inactive,
        Actived
    }
    public enum TypeOfTriggerAct
    {
        Null,
        ActiveTrigger,
        PassiveTrigger
    }
    [Header("可交互对象")]
    [Tooltip("交互触发类型")]
    public TypeOfTriggerAct TriggerActType;
    public bool CanInteract = true;
    [Tooltip("")]
    public Transform InterTipPos;
    protected RectTransform m_SpawnedTip;
    public StateOfInterObj InterObjState;
    [Tooltip("交互时是否显示边框")]
    public bool IfShowOutLine = true;
    [Tooltip("交互部分的sprite")]
    public GameObject InteractAreaSprite;
    [Tooltip("")]
    public Animator MainSpAnimator;
    protected Player RelativePlayer;
    [HideInInspector]
    public bool IsInCD;
    [Tooltip("交互CD")]
    public float InteractCDTime = 0.5f;
    [Tooltip("")]
    public Collider MainTrigger;


    protected override void Start()
    {
        base.Start();
        Initial();
    }

    /// <summary>
    /// Called from Start: the state begins Inactive with the outline off, and RelativePlayer is
    /// taken from the game manager only if one exists; it is refreshed again on every trigger
    /// entry.
    /// </summary>
    public virtual void Initial()
    {
        InterObjState = StateOfInterObj.Inactive;
        if (MetalMindGameManager.PlayerSc)
        {
            RelativePlayer = MetalMindGameManager.PlayerSc;
        }
        ToggleOutLine(false);
    }

    protected virtual void Update()
    {

    }

    public virtual void ToggleActionPermit(bool toggle)
    {
        CanInteract = toggle;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Colliders on any layer other than 10 are ignored.
        if (other.gameObject.layer != 10) return;
        RelativePlayer = MetalMindGameManager.PlayerSc;
        InterObjState = StateOfInterObj.Actived;
        if (IfShowOutLine)
        {
            ToggleOutLine(true);
        }
        switch (TriggerActType)
        {
            case TypeOfTriggerAct.ActiveTrigger:
                OnPlayerStandBy();
                break;
            case TypeOfTriggerAct.PassiveTrigger:
                PassiveTriggerFunc();
                break;
            default:
                break;
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer != 10) return;
        InterObjState = StateOfInterObj.Inactive;
        if (IfShowOutLine)
        {
            ToggleOutLine(false);
        }
        if (TriggerActType == TypeOfTriggerAct.ActiveTrigger)
        {
            OnPlayerWalkAway();
        }
    }

    public virtual void OnPlayerStandBy()
    {
        // Another object that was the player's current target loses its outline before this one
        // takes over.
        if (RelativePlayer.CurInteractObj && RelativePlayer.CurInteractObj != this)
        {
            RelativePlayer.CurInteractObj.ToggleOutLine(false);
        }
        RelativePlayer.SetCurInteractObj(this);
    }

    public virtual void OnPlayerWalkAway()
    {
        // Only unregisters while this object is still the player's target, so leaving it does not
        // clear a newer target.
        if (RelativePlayer.CurInteractObj == this)
        {
            RelativePlayer.RemoveInteractObj(this);
        }
    }

    public virtual void ToggleOutLine(bool toggle)
    {
        // With IfShowOutLine off, neither outline nor key tip is shown through this path; without
        // InteractAreaSprite the tip is skipped too.
        if (!IfShowOutLine) return;
        if (InteractAreaSprite)
        {
            InteractAreaSprite.GetComponent<SpriteCustomRender>().Z_ToggleOutlineOnce(toggle);
            ToggleInterTip(toggle);
        }
    }

    public virtual void ToggleInterTip(bool toggle)
    {
        if (toggle)
        {
            // A tip spawns only when a position is set, interaction is allowed and none exists
            // yet, so repeated calls do not stack tips.
            if (InterTipPos && CanInteract && m_SpawnedTip == null)
                m_SpawnedTip = BattleInfoShowMng.BIMInstance.SpawnInteractionKeyTip(InterTipPos.position);
        }
        else
        {
            if (m_SpawnedTip)
            {
                // The tip goes back to the manager and the reference is cleared, so the next show
                // spawns a fresh one.
                BattleInfoShowMng.BIMInstance.RecyleKeyTip(m_SpawnedTip);
                m_SpawnedTip = null;
            }
        }
    }

    protected virtual bool CheckInteractCondition()
    {
        return true;
    }

    /// <summary>
    /// Each gate returns silently; the cooldown starts before ActualInteractFunc, so a second press
    /// within InteractCDTime is rejected.
    /// </summary>
    public virtual void OnBeInteracted()
    {
        if (InterObjState == StateOfInterObj.Inactive) return;
        if (IsInCD) return;
        if (RelativePlayer == null) return;
        if (!CheckInteractCondition() || !CanInteract) return;
        StartCoroutine(EnterCD());
        ActualInteractFunc();
    }

    /// <summary>
    /// Same gates as OnBeInteracted except the RelativePlayer check; OnTriggerEnter calls it right
    /// after setting the state to Actived.
    /// </summary>
    public virtual void PassiveTriggerFunc()
    {
        if (InterObjState == StateOfInterObj.Inactive) return;
        if (IsInCD) return;
        if (!CheckInteractCondition() || !CanInteract) return;
        StartCoroutine(EnterCD());
        ActualInteractFunc();
    }

    public virtual void ActualInteractFunc()
    {
        // Each interaction suspends all player behaviour and hides the key tip; overrides call
        // this first.
        MetalMindGameManager.PlayerSc.SuspendAllBehaviour();
        ToggleInterTip(false);
    }

    /// <summary>
    /// Example: with the default InteractCDTime of 0.5, IsInCD stays true for half a second of
    /// scaled time, blocking both entry points.
    /// </summary>
    public IEnumerator EnterCD()
    {
        IsInCD = true;
        yield return new WaitForSeconds(InteractCDTime);
        IsInCD = false;
        yield break;
    }

    public virtual void ExitInteract()
    {
        ToggleInterTip(false);
    }
}
