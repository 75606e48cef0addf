/*
 * Passes the end of the failed-steal clip to the owner's LootBoxThief component, which is fetched
 * after the base Init binds the owner.
 */
using UnityEngine;

public class LootThiefAnimEvent : EnemyAnimEvent
{
    protected LootBoxThief MyThief;

    public override void Init(Enemy e)
    {
        base.Init(e);

        MyThief = Owner.GetComponent<LootBoxThief>();
    }

    //偷箱子失败动画
    public void AfterFailAnimEnd()
    {
        MyThief.AfterFailAnimEnd();
    }
}
