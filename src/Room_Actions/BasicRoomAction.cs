/*
 * Base class for behaviours attached to a dungeon room. InitRoomAction stores the owning room and
 * caches the game manager's enemy and effect spawn pools for subclasses, and the empty virtual
 * Start and Update give subclasses hooks to override.
 */
using UnityEngine;
using PathologicalGames;

namespace RoomActions
{
    public class BasicRoomAction : MonoBehaviour
    {
        [HideInInspector] public DungeonRoom RelativeRoom;

        protected SpawnPool EnemyPool;
        protected SpawnPool EffectPool;

        /// <summary>
        /// 当结合到房间的时候(在房间Awake的时候被调用)
        /// </summary>
        /// <param name="room"></param>
        public virtual void InitRoomAction(DungeonRoom room)
        {
            RelativeRoom = room;
            EnemyPool = MetalMindGameManager.GMInstance.EnemyPool;
            EffectPool = MetalMindGameManager.GMInstance.EffectPool;
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }
    }

}
