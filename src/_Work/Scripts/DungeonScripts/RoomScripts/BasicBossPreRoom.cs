/*
 * A room placed before a boss room: on entry it opens or closes all doors by BossPreRoomType,
 * turns the transport machine on and has the linked boss room spawn its boss.
 */
using UnityEngine;
using DG.Tweening;
using Pixeye.Unity;

public class BasicBossPreRoom : DungeonRoom
{
    [HideInInspector]
    public BasicBossRoom RelativeBossRoom;
    [Header("Boss预备房相关")]
    [Tooltip("BossPre房类型")] public TypeOfBossPreRoom BossPreRoomType;
    public enum TypeOfBossPreRoom
    {
        NoneBattle,
        WithBattle
    }

    public override void InitRoomData() {
        base.InitRoomData();

    }
    public override void OnPlayerEnterRoom() {
        base.OnPlayerEnterRoom();

        switch (BossPreRoomType) {
            case TypeOfBossPreRoom.NoneBattle:
                OpenRoomAllDoors();
                break;
            case TypeOfBossPreRoom.WithBattle:
                CloseRoomAllDoors();
                break;
        }
        ToggleTPM(true);
        // RelativeBossRoom must be set before the player enters.
        RelativeBossRoom.SpawnTheBoss();
    }
}
