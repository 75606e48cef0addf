/*
 * Hands out pooled copies of prefabs through BtPool and takes them back, so instances are reused.
 * Awake publishes the component in BTPoolIns so other code can reach it statically.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// 该对象池化管理 专门 存储外部BT的对象
/// </summary>
public class ExternaBTPoolMng : MonoBehaviour
{
    public static ExternaBTPoolMng BTPoolIns;

    public PathologicalGames.SpawnPool BtPool;

    void Awake()
    {
        BTPoolIns = this;
    }

    void Start()
    {
    }
    void Update()
    {
        
    }

    /// <summary>
    /// 将一个物体打包（新建）在该对象池中
    /// </summary>
    public GameObject SpawnTheBtGo(GameObject btGoPre) {
        // Spawn yields a Transform, so its GameObject is returned.
        GameObject SpawnBtGo = BtPool.Spawn(btGoPre).gameObject;
        return SpawnBtGo;
    }

    /// <summary>
    /// 将该物体扔进对象池里
    /// </summary>
    public void DespawnTheBtGo(GameObject theGo) {
        BtPool.Despawn(theGo.transform);
    }
}
