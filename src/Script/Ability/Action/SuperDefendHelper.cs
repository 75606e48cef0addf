/*
 * Tracks a parry window for a player. StartSuperDefendJudge registers the helper with the player,
 * CheckIfPassCondition records whether the window is open, and ExecuteRelativeFunc raises
 * SuperDefendEvent with the hit direction and point. StopSuperDefendJudge closes the window, drops
 * every subscriber and unregisters the helper.
 */
using UnityEngine;

/// <summary>
/// 盾反（超防御）判定协助者：开启判定时登记到玩家身上，
/// 玩家受到发射物攻击时检测是否通过判定，通过则抵消本次攻击并通知注册的事件
/// </summary>
public class SuperDefendHelper : MonoBehaviour
{
    /// <param name="hitFromVec">攻击来袭的方向</param>
    /// <param name="hitPos">被攻击的位置</param>
    public delegate void SuperDefendHandle(Vector3 hitFromVec, Vector3 hitPos);
    /// <summary> 盾反成功时触发 </summary>
    public event SuperDefendHandle SuperDefendEvent;

    [HideInInspector] public Player RelativePlayer;
    protected bool IsJudging;
    /// <summary> 本次检测是否通过盾反条件 </summary>
    [HideInInspector] public bool IfPassCondThisTime;

    public void StartSuperDefendJudge(Player player)
    {
        RelativePlayer = player;
        IsJudging = true;
        RelativePlayer.AddNewSuperDefendHelper(this);
    }

    public void StopSuperDefendJudge()
    {
        IsJudging = false;
        IfPassCondThisTime = false;
        // Clearing the event means subscribers must register again after each new judge starts.
        SuperDefendEvent = null;
        if (RelativePlayer)
        {
            RelativePlayer.RemoveSuperDefendHelper(this);
        }
    }

    /// <summary> 盾反条件：处于判定中，且玩家仍存活 </summary>
    public void CheckIfPassCondition()
    {
        IfPassCondThisTime = IsJudging && RelativePlayer
                             && RelativePlayer.AvatarTotalState != BasicAvatar.TotalStateOfAvatar.Dead;
    }

    /// <summary> 盾反成功，抵消该发射物并通知事件 </summary>
    public void ExecuteRelativeFunc(Projectile.BasicProjectile pro)
    {
        Vector3 hitPos = pro.transform.position;
        // RelativePlayer must already be set by StartSuperDefendJudge. The direction runs from
        // player to projectile: a player at (0,0,0) and a projectile at (3,4,0) give (0.6,0.8,0).
        Vector3 hitFromVec = (hitPos - RelativePlayer.transform.position).normalized;
        if (SuperDefendEvent != null)
        {
            SuperDefendEvent(hitFromVec, hitPos);
        }
    }
}
