/*
 * Summons enemies at SpawnTrans for the owner's dungeon room. Each execution picks one prefab,
 * fixed or random from a list, and creates SpawnNum copies. Every copy records this act as its
 * summoner, joins the owner's room, is activated and faces the owner's direction. Death reports
 * from summoned enemies come back through OnMyEnemyDie and are forwarded to a SpawnEnemyUntilNum
 * on the related ability, if one exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EnemyAbility;
public class AbActSpawnEnemy : BasicAbAction
{
    [Header("生成Enemy")]
    [Tooltip("Enemy Prefab")]
    public GameObject EnemyPrefab;
    [Tooltip("是否随机生成敌人种类")]
    public bool IfRandomEnemyPrefab;
    [Tooltip("EnemyPrefab List")]
    public List<GameObject> RandomEnemyPreList;
    protected GameObject m_DecidedEnemyPre;
    [Tooltip("生成的位置")]
    public Transform SpawnTrans;
    [Tooltip("生成的个数")]
    public int SpawnNum = 1;
    /// <summary>
    /// Holds only the batch from the latest execution, because ExecuteAction clears it first.
    /// </summary>
    public List<Enemy> SpawnedEnemyList;
    [HideInInspector]
    public SpawnEnemyUntilNum SpawnByNumAb;
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        IfNeedPlayerOwner = false;//不需要Player作为ActionOwner
        // May be null when the related ability has no SpawnEnemyUntilNum; OnMyEnemyDie checks for
        // that.
        SpawnByNumAb = RelativeAb.GetComponent<SpawnEnemyUntilNum>();
    }
    protected override bool CheckSpecificExtraCond()
    {
        if(SpawnTrans == null)
        {
            return false;
        }
        if(!IfRandomEnemyPrefab && EnemyPrefab == null)
        {
            return false;
        }
        if(IfRandomEnemyPrefab && RandomEnemyPreList.Count == 0)
        {
            return false;
        }
        // Summoned enemies are assigned to the owner's room, so an owner outside any room cannot
        // summon.
        if(MyAvaOwner.RelativeDungRoom == null)
        {
            return false;
        }
        return true;
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        SpawnedEnemyList.Clear();
        //决定要生成的预设
        if(!IfRandomEnemyPrefab)
        {
            m_DecidedEnemyPre = EnemyPrefab;
        }
        else
        {
            // The int overload of Random.Range excludes the upper bound, so indices run from 0 to
            // Count − 1. The prefab is chosen once, so every enemy in the batch is the same type.
            m_DecidedEnemyPre = RandomEnemyPreList[UnityEngine.Random.Range(0,RandomEnemyPreList.Count)];
        }
        for(int i = 0;i < SpawnNum;i++)
        {
            Enemy spawnedEnemy = MetalMindGameManager.GMInstance.GenerateEnermyByPrefab(m_DecidedEnemyPre,SpawnTrans.position);
            SpawnedEnemyList.Add(spawnedEnemy);
            spawnedEnemy.AssignSummonAbAct(this);
            spawnedEnemy.AssignEnemyRelatedRoom(MyAvaOwner.RelativeDungRoom);
            spawnedEnemy.ActiveAndGetReady();
            //控制朝向
            switch(MyAvaOwner.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    spawnedEnemy.AssignAvaToward(BasicAvatar.CharacterToward.Left);
                break;
                case BasicAvatar.CharacterToward.Right:
                    spawnedEnemy.AssignAvaToward(BasicAvatar.CharacterToward.Right);
                break;
            }
        }
    }
    public void OnMyEnemyDie(Enemy theEnemy)
    {
        // Reports are dropped once the owner is dead, so the counting ability is not notified
        // after its owner's death.
        if(MyAvaOwner.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
        {
            return;
        }
        if(SpawnByNumAb)
        {
            SpawnByNumAb.OnMyEnemyDie(theEnemy);
        }
    }
}
