/*
 * Pooled effect that plays before an enemy appears. AssignRelativeObj binds it to a wave room
 * action and an enemy ID. When the animation event calls NoneParaFun01, it asks that room action
 * to spawn the enemy at this transform and plays an optional arrival sound.
 */
using UnityEngine;
using Pixeye.Unity;

public class EnemySpawnEffect : EffectAnimObj {
	[HideInInspector]
	public RoomActions.SpawnSpecificWaveEnemy SpawnEnemyRoomAct;

	[HideInInspector]
	public int ToSpawnEnemyID;

    [HideInInspector]
    public DungeonRoom RelativeRoom;

    [Foldout("音效相关",true)]
    [TooltipAttribute("到达时音效")]
    public GameObject ArriveSFXPre;

    [HideInInspector]
    public bool IsThisWaveLastOne;

    public override void OnSpawned( PathologicalGames.SpawnPool pool )
    {
        base.OnSpawned( pool );

        RelativeRoom = null;
        ToSpawnEnemyID = 0;
        SpawnEnemyRoomAct = null;
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        IsThisWaveLastOne = false;
    }

    public void AssignRelativeObj( RoomActions.SpawnSpecificWaveEnemy roomAct , int enemyID )
    {
        SpawnEnemyRoomAct = roomAct;
        RelativeRoom = roomAct.RelativeRoom;
        ToSpawnEnemyID = enemyID;

		// Marks this effect as carrying the wave's last enemy when the room action's current index
		// equals the count of SpawnInfoByWaveLv. The flag is cleared in OnDespawned, not in
		// OnSpawned.
		if(SpawnEnemyRoomAct.CurSpawningEnemyIndex == SpawnEnemyRoomAct.SpawnInfoByWaveLv.Count)    // 注意范围
			IsThisWaveLastOne = true;
    }

    public override void NoneParaFun01()
    {
        SpawnEnemyRoomAct.SpawnEnemyAtEndOfEffect( this ,ToSpawnEnemyID ,transform );

        if (ArriveSFXPre)
        {
            AudioManager.PlaySoundEffect( ArriveSFXPre , transform.position );
        }
    }
}
