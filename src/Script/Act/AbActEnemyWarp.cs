/*
 * Teleports the enemy to a random reachable point in a band around the player. ChooseWarpEndPos
 * first picks a direction and checks that the point at the outer radius lies on the room's ground.
 * It then samples points along that direction with sideways jitter until one is on that ground,
 * has a navigation path and is free of obstacles. It gives up after 50 attempts and leaves the
 * enemy where it is.
 */
using UnityEngine;
using UnityEngine.AI;
using Pixeye.Unity;

public class AbActEnemyWarp : BasicAbAction
{
    [Header("传送到玩家周围一个点")]
    [Tooltip("传送距离玩家 内圈半径")]
    public float InnerCircleRadius;
    [Tooltip("传送距离玩家 外圈半径")]
    public float OutterCircleRadius;

    protected Coroutine m_Timer;

    /// <summary>
    /// Counts the attempts in one search, including rejected directions. It is reset to 0 when the
    /// search ends.
    /// </summary>
    private int m_searchCount;  // 防止堆栈溢出的bug


    protected LayerMask m_WalkableLayer = 1 << 18;
    protected LayerMask m_ObsLayer = 1 << 11;
    protected LayerMask m_CliffLayer = 1 << 22;

    private Vector3 m_playerPos;
    private float curDis;
    private RaycastHit m_rayInfor;

    private bool m_loopflag = true;

    private Vector3 m_endPos = Vector3.zero;
    private Vector3 m_ori = Vector3.zero;


    //method part ---------------
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();

        IfNeedPlayerOwner = false;
    }


    protected override void ExecuteAction()
    {
        ChooseWarpEndPos();// new version
    }

    protected void ChooseWarpEndPos()
    {
        m_endPos = MyEnemy.transform.position;

        m_playerPos = MetalMindGameManager.PlayerSc.transform.position;

        bool pos_1st = false;//保证第一个点的合理性
        bool changeSel = true;

        NavMeshPath path = new NavMeshPath();

        while (m_loopflag && m_searchCount < 50)
        {
            m_searchCount++;

            if (changeSel)
            {
                // A unit direction, reused for every later sample until a direction is rejected.
                m_ori = Random.insideUnitCircle.normalized;
                changeSel = false;
                curDis = OutterCircleRadius;
                Vector3 checkPos = m_playerPos + m_ori * curDis;
                // Rays start at z = -3 and travel 8 units along +z, so the ground must lie between
                // z = -3 and z = 5.
                checkPos = new Vector3(checkPos.x, checkPos.y, -3);

                bool checkT = Physics.Raycast(checkPos, Vector3.forward, out m_rayInfor, 8, m_WalkableLayer);

                if ((!checkT) || (checkT && !MyEnemy.RelativeDungRoom.RoomGroundCollList.Contains(m_rayInfor.collider)))// 这一次如果出来的，就不对啊
                {
                    changeSel = true;
                    continue;
                }
            }


            // Example: with inner radius 2 and outer radius 6, the point lies 2 to 6 units out
            // along the direction, shifted up to 5 units sideways along the in-plane
            // perpendicular.
            Vector3 randomOffset = Random.Range(InnerCircleRadius, curDis) * m_ori;
            Vector3 vLine = Random.Range(-5f, 5f) * Vector3.Cross(m_ori, Vector3.forward);
            m_endPos = m_playerPos + randomOffset + vLine;

            /*rayCheck*/
            if (Physics.Raycast(m_endPos + new Vector3(0, 0, -3), Vector3.forward, out m_rayInfor, 8, m_WalkableLayer))//startLayer, 这样能够保证地面的正常
            {
                if (MyEnemy.RelativeDungRoom.RoomGroundCollList.Contains(m_rayInfor.collider))
                {
                    // A path from the agent to the point must exist before the obstacle check
                    // runs.
                    pos_1st = MyEnemy.MyAgent.CalculatePath(m_endPos, path);

                    // 能够寻路的话
                    if (pos_1st)
                    {
                        // 寻路ok的话，再检查那个点是否被障碍占有, 这个判断只需要目标点
                        if (!Physics.CheckSphere(m_endPos, MyEnemy.RigiCollider.GetComponent<CapsuleCollider>().radius + 0.1f, m_ObsLayer))
                        {
                            // 设置敌人位置
                            MyEnemy.WarpEnemyPosition(m_endPos);
                            // Reached only when the point is on room ground, can be reached by a
                            // path, and has no obstacle within the capsule radius plus 0.1.
                            break;
                        }
                        else// 这里是有障碍的情况
                        {
                            pos_1st = false;
                        }
                    }
                    else// 路径不通的话
                    {
                    }
                }
            }
        }

        // 重置
        m_searchCount = 0;
    }

}
