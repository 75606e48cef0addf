/*
 * Piece that homes on TargetTrans at MoveSpeed after InitPlunderedGiz. Touching layer 10 heals
 * that player's shield by HealValue and despawns it. After FlyTimeLimit seconds in flight it heals
 * the global player directly and despawns.
 */
using UnityEngine;
/// <summary>
/// 被掠夺职责后第二阶段飞出来的物体
/// </summary>
public class GizPlunderedShield : PiecesGizmos
{
    [HideInInspector]
    public Transform TargetTrans;

    protected bool Canmove;
    protected Vector3 targetVec;
    [Tooltip("移速")]
    public float MoveSpeed = 8f;
    protected int HealValue;

    protected float FlyingTime = 0.0f;
    protected float FlyTimeLimit = 5.0f;     //飞行超过该时间后回收

    protected override void OnSpawned()
    {
        base.OnSpawned();
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        Canmove = false;
        FlyingTime = 0f;
    }


    /// <summary>
    /// 初始化该物体
    /// </summary>
    public void InitPlunderedGiz(Transform targetTrans, int healV)
    {
        TargetTrans = targetTrans;

        Canmove = true;

        HealValue = healV;
    }

    protected override void Update()
    {
        base.Update();
        if(Canmove)
        {
            // Recomputed each frame so it follows a moving target at constant speed.
            targetVec = TargetTrans.position - this.transform.position;
            transform.position += targetVec.normalized * MoveSpeed * Time.deltaTime;

            FlyingTime += Time.deltaTime;
            if(FlyingTime>=FlyTimeLimit)
            {
                Canmove = false;
                FlyingTime = 0.0f;

                OverTimeRecycleAndHeal();
            }
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 10)
        {
            Canmove = false;

            // The avatar on layer 10 is expected to be a Player.
            Player ThePlayer = other.GetComponent<AvaSelfCollDetecter>().RelativeAva as Player;
            ThePlayer.BeHealed(ThePlayer, BasicAvatar.TypeOfDmgOrHeal.OnlyShield, HealValue);
            
            GizmosPool.Despawn(this.transform);
        }
    }

    /// <summary>
    /// 超时后直接回收并回复，而不是接近玩家过程中被敌人重新吸走给Boss
    /// </summary>
    protected void OverTimeRecycleAndHeal()
    {
        Player m_Player = MetalMindGameManager.PlayerSc;
        if (m_Player)
        {
            m_Player.BeHealed(m_Player, BasicAvatar.TypeOfDmgOrHeal.OnlyShield, HealValue);
        }

        // Checked first so an already recycled piece is not despawned twice.
        if (GizmosPool.IsSpawned(this.transform))
            GizmosPool.Despawn(this.transform);
    }
}
