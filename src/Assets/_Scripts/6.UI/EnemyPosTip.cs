/*
 * Binds a position tip to an enemy's GameObject and registers the tip on that enemy as its
 * MyPosTip.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 敌人位置的提示
/// </summary>
public class EnemyPosTip : GenPosTip
{
    protected Enemy RelativeEnemy;

    public void InitEnemyPosTip(Enemy enemy)
    {
        InitGenPosTip(enemy.gameObject);
        RelativeEnemy = enemy;
        RelativeEnemy.MyPosTip = this;
    }
}
