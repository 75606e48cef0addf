/*
 * When the pool spawns this object, OnSpawned starts a coroutine that waits ExistTime seconds and
 * then despawns the transform into the game manager's effect pool, logging both moments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
/// <summary>
/// 一次性的对象生成/回收，通过计时器
/// </summary>
public class OneTimeRecycleParticle : MonoBehaviour
{
    [Tooltip("存活时长")]
    public float ExistTime;

    protected void OnSpawned()
    { 
        Debug.Log("Sapwn : " + name+" | "  + Time.time); 
        StartCoroutine(Clocker()); 

    } 

    public System.Collections.IEnumerator Clocker()
    {
        yield return new WaitForSeconds(ExistTime);
        MetalMindGameManager.GMInstance.EffectPool.Despawn(transform);
        Debug.Log("Recycle " + this.name + " | " + Time.time);
    }
     
}
