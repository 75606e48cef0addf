using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using Xunit;

// The plug-in replacements (stubs/Plugins) driven by the stand-in frame loop.
public class TweenTests
{
    [Fact]
    public void DOMoveReachesItsEndOverItsDurationAndCallsOnComplete()
    {
        UnityHost.Reset();
        var mover = new GameObject("mover").transform;
        bool completed = false;
        mover.DOMove(new Vector3(3f, 4f, 0f), 0.5f).SetEase(Ease.Linear).OnComplete(() => completed = true);

        UnityHost.Run(15, 1f / 60f);
        Assert.InRange(mover.position.x, 1.2f, 1.8f);
        Assert.False(completed);

        UnityHost.Run(20, 1f / 60f);
        Assert.True(mover.position == new Vector3(3f, 4f, 0f));
        Assert.True(completed);
    }

    public class Pooled : MonoBehaviour
    {
        public int Spawned, Despawned;
        public SpawnPool Pool;
        void OnSpawned(SpawnPool pool) { Spawned++; Pool = pool; }
        void OnDespawned() => Despawned++;
    }

    [Fact]
    public void SpawnPoolSendsOnSpawnedAndOnDespawnedAndReusesTheInstance()
    {
        UnityHost.Reset();
        Transform prefab = new GameObject("Bullet").AddComponent<Pooled>().transform;
        SpawnPool pool = PoolManager.Pools.Create("TweenTestsBullets");
        Assert.Same(pool, PoolManager.Pools["TweenTestsBullets"]);

        Transform first = pool.Spawn(prefab, Vector3.one, Quaternion.identity);
        var pooled = first.GetComponent<Pooled>();
        Assert.Equal(1, pooled.Spawned);
        Assert.Same(pool, pooled.Pool);
        Assert.True(pool.IsSpawned(first));

        pool.Despawn(first);
        Assert.Equal(1, pooled.Despawned);
        Assert.False(first.gameObject.activeSelf);

        Transform second = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
        Assert.Same(first, second);
        Assert.Equal(2, pooled.Spawned);
        Assert.True(second.gameObject.activeSelf);
        PoolManager.Pools.Destroy("TweenTestsBullets");
    }
}
