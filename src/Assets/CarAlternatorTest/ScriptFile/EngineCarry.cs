/*
 * Moves a robot along its right axis while m_StartWork is true, slowing it by 1.5 units per second
 * as the carried weight grows. The weight-to-capacity ratio fills the bar, sets the bar colour and
 * the front animation at the State1 and State2 fractions, and once it passes 1 it halts the
 * engine.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
// 汽车机械手控制：
// 速度变化函数：速度开启后逐渐减速。
// 重量：随着时间推移增加。
public class EngineCarry : MonoBehaviour
{
    public Transform RobotTran;
    public Image WeightScroll; 
    public float WeightIncreaseSpeed; // 重量增加速度 
    public Text CurWeightText;  
    public float m_CurWeight; 
    public float MaxWeightCarry; // 最大承载重量  
    public float DefSpeed;  // 启动后的最大速度
    public float m_CurSpeed; // 当前速度  

    public Animator ArmorAnim;  // 车头动画  
    public Animator EngineAnim; // 发动机动画  
    // 车头动画ID/节点 
    public float State1;// 车头动画 State1 触发节点  
    public float State2;// 车头动画 State2 触发节点    
    public Color NormalColor; // 负载进度条颜色  
    public Color WarningColor; // 负载进度条颜色  
    public Color StopColor; // 负载进度条颜色  

    protected bool m_StartWork;
    void Start()
    {
        m_CurSpeed = DefSpeed;
        WeightScroll.fillAmount = m_CurWeight / MaxWeightCarry;
    } 
    void Update()
    {
        if (m_StartWork)
        { 
            RobotTran.position += m_CurSpeed * Time.deltaTime * RobotTran.right;
            m_CurSpeed -= 1.5f * Time.deltaTime;
            m_CurWeight += WeightIncreaseSpeed * Time.deltaTime;

            WeightScroll.fillAmount = m_CurWeight / MaxWeightCarry;

            // State1 and State2 are compared with the ratio, not with a raw weight: with
            // MaxWeightCarry 100 and State1 0.5, a weight of 60 gives 0.6 and enters the warning
            // state.
            if (m_CurWeight / MaxWeightCarry > State1)
            {
                Debug.Log("Into state1");
                ArmorAnim.SetBool("State1",true);
                WeightScroll.color = WarningColor;
            } 
            if (m_CurWeight / MaxWeightCarry > State2)
            { 
                WeightScroll.color = StopColor;
                Debug.Log("Enter state2");
                ArmorAnim.SetBool("State2",true);
            }
            if (m_CurWeight / MaxWeightCarry > 1f)
            {
                Debug.Log("Stop ");
                // While the ratio stays above 1, every following frame moves with zero speed,
                // because this reset comes after the decrement.
                m_CurSpeed = 0f;
                EngineAnim.SetBool("stopMoving", true);
            }
        }
    }
}
