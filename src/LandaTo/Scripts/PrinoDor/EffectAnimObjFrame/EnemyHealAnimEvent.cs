/*
 * Forwards two animation events to the self-heal action: one applies the heal and the other ends
 * it.
 */
using UnityEngine;

public class EnemyHealAnimEvent : MonoBehaviour
{
    [Tooltip("绑定的敌人")]
    public Enemy RelativeEnemy;
    
 
    
    [Tooltip("自我修复技能")]
    public AbActEnemyGetHeal SelfHeal;
    
    public void ExecuteHealAct()
    {
        SelfHeal.HealFun();
        
    }

    public void EndHealAct()
    {
        SelfHeal.OnEndFun();
    }
}
