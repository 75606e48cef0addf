/*
 * Moves a land-mine automata straight along its own right axis, in two phases. Initialization
 * starts the first phase with BulletMoveSpd and BaseMovement; ChangeMovement resets the distance
 * count and switches to AMMoveSpd and RollDistance. Each update adds speed times delta time to the
 * travelled distance and ends the move once the phase's limit is reached. Ending unregisters the
 * updates and sets the animator's Transform flag. A trigger hit on certain layers ends the move
 * early, only once per initialization.
 */
using UnityEngine;

public class AmMoveAction_LandMine : BasicAutomataMoveAction
{
    //是否取消碰撞阻断
    [Tooltip("")]
    public bool StopWhenHitObs;

    [Tooltip("关联地雷无人机")]
    public LandMineAM RelLMAM;

    [Tooltip("收束状态移动速度")]
    public float BulletMoveSpd;

    [Tooltip("收束状态最大移动距离")]
    public float BaseMovement;

    [Tooltip("无人机状态移动移动速度")]
    public float AMMoveSpd;

    [Tooltip("最大发射距离")]
    public float RollDistance;



    protected Vector3 m_StartPos;
    protected float m_TranveledDis;

    protected bool m_CompleteTransform;
    protected float m_MaxDis = 5f;
    protected bool m_TriggerCheck = true;
    protected float m_CurSpd;

    public override void OnInitFunction()
    {
        base.OnInitFunction();
        m_TranveledDis = 0;
        m_StartPos = RelLMAM.transform.position;
        RelLMAM.GetManager().AddUpdatingAct(this);
        m_MaxDis = BaseMovement;
        m_CurSpd = BulletMoveSpd;
        m_TriggerCheck = true;

    }

    public override void OnExecute()
    {
        base.OnExecute();
        RelLMAM.GetManager().AddUpdatingAct(this);
    }

    public void ChangeMovement()
    {
        m_TranveledDis = 0;
        m_MaxDis = RollDistance;
        m_CurSpd = AMMoveSpd;
        RelLMAM.GetManager().AddUpdatingAct(this);
    }
    private float m_disThisTime = 0;
    /// <summary>
    /// For example, a speed of 6 at delta 0.02 moves 0.12 units per frame, so a limit of 3 is
    /// reached after 25 frames.
    /// </summary>
    public override void OnUpdateFunction(float deltaTime)
    {
        base.OnUpdateFunction(deltaTime);
        //得到本次运动需要的距离
       m_disThisTime = deltaTime * m_CurSpd;
        //计算已运动的距离
        m_TranveledDis += m_disThisTime;

        RelLMAM.transform.position += RelLMAM.transform.right * m_disThisTime;

        if(m_TranveledDis >= m_MaxDis)
        {
            OnEndFunction();
        }
    }
    public override void OnEndFunction()
    {
        base.OnEndFunction();

        RelLMAM.GetManager().RemoveUpdatingAct(this);
        RelLMAM.AmAnimator.SetBool("Transform", true);

    }

    public void OnTriggerEnter(Collider other)
    {
        if (m_TriggerCheck)
        {
            // The flag is cleared first, so later contacts are ignored until OnInitFunction runs
            // again. OnEndFunction sets Transform before HitObs is set here.
            if (other.gameObject.layer == 11 || other.gameObject.layer == 21 || other.gameObject.layer == 12)
            {
                m_TriggerCheck = false;
                OnEndFunction();
                RelLMAM.OnMoveEnd();
                RelLMAM.AmAnimator.SetBool("HitObs", true);
            }
        }
       
    }




}
