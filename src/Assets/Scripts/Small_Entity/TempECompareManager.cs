/*
 * Shows a pooled summary box above a piece of equipment in the scene and removes it again.
 * SpawnSimpleDataBox picks the prefab by equipment type and places the box 3 units above the
 * equipment, in this object's UI space. It gives the box both the equipment and the player's item
 * in the same slot. The box is stored on the equipment so DespawnSimpleDataBox returns that same
 * instance to the pool.
 */
using System.Xml.Serialization;
using UnityEngine;
using PathologicalGames;
using UnityEngine.EventSystems;

public class TempECompareManager : MonoBehaviour
{
    protected SpawnPool MyUIPool;
    protected GameObject EDataBox;

    #region EquipmentSimpleDataBox
    [Tooltip("")]
    public GameObject ArmorSimpleDataBoxPre;

    [Tooltip("")]
    public GameObject CoreSimpleDataBoxPre;

    [Tooltip("")]
    public GameObject EngineSimpleDataBoxPre;

    [Tooltip("")]
    public GameObject WeaponSimpleDataBoxPre;

    #endregion



    private void Start()
    {
        // The pool is fetched here, so spawning or despawning before Start has run would use a
        // null pool.
        MyUIPool = MetalMindGameManager.GMInstance.UIPool;
    }

    public void SpawnSimpleDataBox(Equipment relativeE)
    {
        Vector3 DisplayWPos
            = relativeE.transform.position + new Vector3(0, 3,0);
        Vector3 iconOnUIPos
            = 
            UIManager.UIMInstance.ConvertWPosToUIScreenLPos(transform, DisplayWPos);
        //选择框一定要是一级的UI物件
        Equipment playerEqMode = null;
        // Each case pairs a prefab with the player's item in the same slot; for weapons that is
        // the current weapon.
        switch (relativeE.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                EDataBox=MyUIPool.Spawn(ArmorSimpleDataBoxPre).gameObject;
                playerEqMode = MetalMindGameManager.PlayerSc.ArmorMode;
                break;
            case Equipment.EquipmentType.Core:
                EDataBox = MyUIPool.Spawn(CoreSimpleDataBoxPre).gameObject;
                playerEqMode = MetalMindGameManager.PlayerSc.CoreMode;
                break;
            case Equipment.EquipmentType.Engine:
                EDataBox = MyUIPool.Spawn(EngineSimpleDataBoxPre).gameObject;
                playerEqMode = MetalMindGameManager.PlayerSc.EngineMode;
                break;
            case Equipment.EquipmentType.Weapon:
                EDataBox = MyUIPool.Spawn(WeaponSimpleDataBoxPre).gameObject;
                playerEqMode = MetalMindGameManager.PlayerSc.CurrentWeapon;
                break;
        }
        // Parenting directly under this transform puts the box in the space iconOnUIPos was
        // converted into, so the anchoredPosition below lands over the equipment.
        EDataBox.transform.SetParent(transform, false);
        EDataBox.transform.localScale = Vector3.one;
        
        EDataBox.GetComponent<RectTransform>().anchoredPosition = iconOnUIPos;
        relativeE.RelativeSimpleDataBox = EDataBox;
        EDataBox.GetComponent<ESimpleDataInScene>().AssignBoxData(relativeE, playerEqMode);
    }

    public void DespawnSimpleDataBox(Equipment targetE)
    {
        // A missing box makes this a no-op, and clearing the reference afterwards keeps a second
        // call from despawning again.
        if(targetE.RelativeSimpleDataBox==null)
        {
            return;
        }
        MyUIPool.Despawn(targetE.RelativeSimpleDataBox.transform);
        targetE.RelativeSimpleDataBox = null;
    }

}
