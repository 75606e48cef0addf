/*
 * Sets up a starting area: InitialOriginPlace activates both transport machines and collects the
 * BasicObj on each pillar, so their render sorting can be switched together, and despawning turns
 * that sorting off and empties the list. Launching the rocket plays the door animation and
 * suspends player actions and the weapon HUD under this object. OnCompleteLaunchAnim lifts both
 * and starts the manager's level-start coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

public class BornPlace : MonoBehaviour
{
    [Tooltip("玩家出生点")] public Transform PlayerBornTrans;
    [Tooltip("传送器01")] public TransportMachine MyTPM01;
    [Tooltip("传送器02")] public TransportMachine MyTPM02;

    public GameObject LeftBridgeAnim;

    public GameObject RightBridgeAnim;

    public Animator DoorAnim;
    [Tooltip("解锁天赋NPC 点位")] public Transform UnlockTalentNPCTrans;
    [Tooltip("解锁装备NPC 点位")] public Transform UnlockGearNPCTrans;
    [Tooltip("")] public Transform TechNPCTrans;

    [Tooltip("dungeon入口火箭门动画")] public Animator RocketDoorAnim;

    protected List<BasicObj> NeedRenderSortObjList = new List<BasicObj>();

    protected void OnSpawned() {
 
    }
    protected void OnDespawned() {
        ToggleObjRenderSort(false);
        NeedRenderSortObjList.Clear();
    }

    public void InitialOriginPlace() {
        // Cleared first so repeated initialisation does not add the pillars twice.
        NeedRenderSortObjList.Clear();
        MyTPM01.ActiveTPMachine();
        NeedRenderSortObjList.Add(MyTPM01.PillarPart.GetComponent<BasicObj>());

        MyTPM02.ActiveTPMachine();
        NeedRenderSortObjList.Add(MyTPM02.PillarPart.GetComponent<BasicObj>());

        ToggleObjRenderSort(true);
    }


    public void UpdateRelativeLayout() {

    }

    public void LaunchRocketAndEnterDungeon() {
        RocketDoorAnim.SetBool("Launch", true);
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(false, this.gameObject);
        UIManager.UIMInstance.BattleInfoMng.ToggleWeaponRotHUDByGo(false, this.gameObject);
    }

    /// <summary>
    /// Releases the permits LaunchRocketAndEnterDungeon took under this object, then starts the
    /// level.
    /// </summary>
    public void OnCompleteLaunchAnim() {
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(true, this.gameObject);
        UIManager.UIMInstance.BattleInfoMng.ToggleWeaponRotHUDByGo(true, this.gameObject);
        MetalMindGameManager.GMInstance.StartCoroutine(MetalMindGameManager.GMInstance.LaunchRocketToStartLevel());
    }

    public void ToggleObjRenderSort(bool toggle) {
        for (int i = 0; i < NeedRenderSortObjList.Count; i++) {
            NeedRenderSortObjList[i].ToggleRenderSort(toggle);
        }
    }
}
