/*
 * Plays effects and drives one ability from animation events for a boss that spawns enemies from a
 * cabin. SpawnBombDog plays a spawn effect at SpawnDogTrans and runs the first action of
 * SpawnEnemyAb, and CloseCabin ends that ability. The two death events play explosion effects at
 * the owner's position. Owner comes from the base EnemyAnimEvent, so its Init must bind an enemy
 * before any of these events fire.
 */
using UnityEngine;

public class BDGeneratorBAnimEvent : EnemyAnimEvent
{
    //==技能==
    public EnemyAbility.BasicEnemyAbility SpawnEnemyAb;

    //视觉表现
    public GameObject SpawnDogEffect;
    public Transform SpawnDogTrans;

    public GameObject DeathExploreEffect01;
    public GameObject DeathExploreEffect02;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //===舱门相关===
    public void SpawnBombDog()
    {
        Owner.SpawnEffectAtSpecificPos(SpawnDogEffect, SpawnDogTrans.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);

        //执行生成
        SpawnEnemyAb.ExecuteAssignedMyAct(SpawnEnemyAb.EnemyAbActionList[0]);
    }

    //舱室关闭时，结束舱室打开技能（通过事件控制）
    public void CloseCabin()
    {
        SpawnEnemyAb.EndAbility();
    }

    //===死亡特效===
    public void DeathEffect01()
    {
        Owner.SpawnEffectAtSpecificPos(DeathExploreEffect01, Owner.transform.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);
    }

    public void DeathEffect02()
    {
        Owner.SpawnEffectAtSpecificPos(DeathExploreEffect02, Owner.transform.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);
    }
}
