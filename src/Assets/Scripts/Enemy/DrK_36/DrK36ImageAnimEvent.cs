/*
 * Clears the target animator's state-change and skill bools when their clips end, and hides the
 * animator's object when the death clip ends.
 */
using UnityEngine;

public class DrK36ImageAnimEvent : MonoBehaviour
{
    public Animator TargetAnim;

    //进入状态结束
    public void ExitStateChange()
    {
        TargetAnim.SetBool("ChangeState", false);
    }

    //死亡动画结束 执行消失方法
    public void ExitDeath()
    {
        TargetAnim.gameObject.SetActive(false);
    }

    //释放技能动画结束
    public void ExitReleaseSkill()
    {
        TargetAnim.SetBool("ReleaseSkill", false);
    }
}
