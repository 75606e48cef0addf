/*
 * Armour piece whose launch ability is bound to the player. Changing move state plays "Explode"
 * and levels its rotation. ShieldExplosion fires the ability's main action.
 */
using UnityEngine;

///<summary>
///爆裂装甲片
///</summary>
public class GizBurstShield : PiecesGizmos
{
    [Header("爆裂装甲片")]
    [Tooltip("产生爆炸范围Pro的PAb")]
    public BasicPassiveAbility MyLaunchProPAb;

    protected override void InitialGizOnSpawned()
    {
        base.InitialGizOnSpawned();
        MyAnimEvent.GetComponent<BurstShieldAnimEvent>().MyBS = this;
    }

    public override void InitGizOnGetRelatedObj(BasicAvatar owner)
    {
        base.InitGizOnGetRelatedObj(owner);
        MyLaunchProPAb.InitByLocPrefab<Player>(MyPlayer);
    }

    public override void ChangeMoveState()
    {
        base.ChangeMoveState();
        GizAnimator.SetTrigger("Explode");
        transform.rotation = Quaternion.Euler(Vector3.zero);
        BaseSprite.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public void ShieldExplosion()
    {
        MyLaunchProPAb.MainAction.ReadyToExeAction();
    }
}
