/*
 * Runs a revive as an ability action. On execution, the player becomes invincible and loses action
 * permission, and a bracket effect is spawned at the player's position and given a reference to
 * this action. The bracket's animation events then call OnBracketLand, CompleteHealing and
 * RecycleBracket, and RecycleBracket removes the bracket and completes the action.
 */
using UnityEngine;

/// <summary>
/// 玩家重生：受到致命伤时，在玩家处降下重生支架，支架落地后修复玩家至最佳状态，
/// 过程由支架特效的动画事件（RebornBracketAnimEvent）推进，期间玩家无敌且不可行动
/// </summary>
public class AbActPlayerReborn : BasicAbAction
{
    [Header("玩家重生")]
    [Tooltip("重生支架特效预制体（需带RebornBracketAnimEvent）")]
    public GameObject RebornBracketPre;
    [Tooltip("支架落地音效")]
    public GameObject BracketLandSFXPre;
    [Tooltip("修复时是否回满装甲")]
    public bool IfMaxShieldOnReborn = true;

    protected EffectAnimObj m_SpawnedBracket;
    protected Buff m_InvincibleBuff;

    protected override bool CheckSpecificExtraCond()
    {
        // The Running check stops a second revive from starting while one is in progress.
        return RebornBracketPre != null && MyPlayer != null && AbActionState != StateOfAbAction.Running;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        AbActionState = StateOfAbAction.Running;

        m_InvincibleBuff = MyPlayer.MakeMeInvincible();
        // The same GameObject is passed here and in EndReborn when permission is turned back on.
        MyPlayer.TogglePlayerActionPermit(false, gameObject);

        m_SpawnedBracket = MyPlayer.SpawnEffectAtSpecificPos(RebornBracketPre, MyPlayer.transform.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);
        RebornBracketAnimEvent bracketEvent = m_SpawnedBracket.MyEffectAnimEvent as RebornBracketAnimEvent;
        if (bracketEvent)
        {
            bracketEvent.AssignObj(this);
        }
    }

    public void OnBracketLand()
    {
        if (BracketLandSFXPre)
        {
            AudioManager.PlaySoundEffect(BracketLandSFXPre, MyPlayer.transform.position);
        }
    }

    public void CompleteHealing()
    {
        MyPlayer.RecoverToBestState(IfMaxShieldOnReborn);
    }

    public void RecycleBracket()
    {
        if (m_SpawnedBracket)
        {
            m_SpawnedBracket.DisappearSelf();
            m_SpawnedBracket = null;
        }
        EndReborn();
        CompleteAction();
    }

    public override void SuspendAction()
    {
        base.SuspendAction();
        // Only a running revive is unwound; when idle, a suspend does nothing beyond the base
        // call.
        if (AbActionState == StateOfAbAction.Running)
        {
            EndReborn();
        }
    }

    protected void EndReborn()
    {
        AbActionState = StateOfAbAction.ReadyOrFinished;
        // The buff is removed once and then cleared, so a second EndReborn skips it.
        if (m_InvincibleBuff)
        {
            MyPlayer.RemoveBuffByIns(m_InvincibleBuff, Buff.TypeOfEnding.NaturalEnding);
            m_InvincibleBuff = null;
        }
        MyPlayer.TogglePlayerActionPermit(true, gameObject);
    }
}
