/*
 * When a recall starts, resets the projectile index and fires one attack from FirePos toward the
 * player's cursor, provided the player and a current weapon exist.
 */
using UnityEngine;

public class AMBallElectron : Automata
{

    #region Methods
    public override void OnCalledBackStart()
    {
        base.OnCalledBackStart();
        CurrentProjIndex = 0;
        if (RelativePlayer && RelativePlayer.CurrentWeapon)
        {
            m_OriginProPos = FirePos.position;
            m_OriginProToward = (RelativePlayer.MyCursorWorldPos - transform.position).normalized;
            ExecuteAtk();
        }
    }

    #endregion
}
