/*
 * Adds the base class's buff. When AddEffect is set, it also spawns that effect from the game's
 * effect pool at EffectSpawnPos, drawn ten sorting orders above the enemy's base sprite.
 */
using UnityEngine;
// 为目标敌人添加buff 
public class AbActEnemyAddBuff : AbActAddOneBuff
{
    [Header("特效相关")]
    [Tooltip("添加buff时现实的特效（如果有需要的话")]
    public GameObject AddEffect;
    [Tooltip("特效生成位置")]
    public Transform EffectSpawnPos;


    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        // 特效相关
        if (AddEffect)
        {
            var effectTrans = MetalMindGameManager.GMInstance.EffectPool.Spawn(AddEffect);
            effectTrans.position = EffectSpawnPos.position;
            var effectAnimObj = effectTrans.GetComponent<EffectAnimObj>();

            effectAnimObj.MySprite.sortingOrder = MyEnemy.BaseSprite.sortingOrder + 10;
        }
    }
}
