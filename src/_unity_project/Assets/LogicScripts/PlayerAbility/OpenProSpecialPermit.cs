/*
 * Turns special permits on and off for the player. ExecuteAction registers RelatedPAb for
 * projectile bounce, pierce or the aim laser according to the flags, and FailureAction unregisters
 * them. The speed-up-after-clear option sets the player flag and creates one out-of-battle speed
 * buff, which is stored in BuffPrefabBase so that only one exists at a time.
 */
using UnityEngine;
public class OpenProSpecialPermit : BasicAbAction
{
    [Tooltip("开启Ava的发射物的弹跳许可")]
    public bool BouncePermit;
    [Tooltip("开启Ava的发射物的穿透许可")]
    public bool ThroughPermit;
    [Tooltip("开启Ava的武器瞄准线许可")]
    public bool WeaponAimLaser;
    [Tooltip("清空房间后加速移动")]
    public bool SpdUpAfterClear;
    protected override void ExecuteAction()
    {
        if(BouncePermit)
        {
            MyPlayer.AddNewPAbForProBounce(RelativePAb);
        }
        if(ThroughPermit)
        {
            MyPlayer.AddNewPAbForProThrough(RelativePAb);
        }
        if(WeaponAimLaser)
        {
            MyPlayer.AddNewPAbForWeaponAimLaser(RelativePAb);
        }
        if(SpdUpAfterClear)
        {
            MyPlayer.SpdUpAfterClear = true;
            // The buff is created only if none is stored yet, so several enabling acts share one
            // buff instance.
            if(MetalMindGameManager.PlayerSc.SpdUpAfterClear && !BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff)
            {
                // The buff is applied to MetalMindGameManager.PlayerSc, not MyPlayer, and the
                // value to pass comes from BuffPrefabBase.
                BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff = MetalMindGameManager.PlayerSc.SpawnAndAssignBuff(BuffPrefabBase.Instance.OutBattleSpdBuffPre,MetalMindGameManager.PlayerSc,BuffPrefabBase.Instance.OutBattleSpdBuffValue);
                MetalMindGameManager.PlayerSc.CheckBuffAndAdd(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff);
            }
        }
    }
    /// <summary>
    /// Mirrors ExecuteAction flag by flag, removing this passive ability's registrations.
    /// </summary>
    public override void FailureAction()
    {
        if(BouncePermit)
        {
            MyPlayer.RemovePAbForProBounce(RelativePAb);
        }
        if(ThroughPermit)
        {
            MyPlayer.RemovePAbForProThrough(RelativePAb);
        }
        if(WeaponAimLaser)
        {
            MyPlayer.RemovePAbForWeaponAimLaser(RelativePAb);
        }
        if(SpdUpAfterClear)
        {
            MyPlayer.SpdUpAfterClear = false;
            if(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff)
            {
                // Ends the shared buff and clears the stored slot, so the next enabling act
                // creates a new one.
                MetalMindGameManager.PlayerSc.RemoveBuffByIns(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff,Buff.TypeOfEnding.NaturalEnding);
                BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff = null;
            }
        }
    }
}
