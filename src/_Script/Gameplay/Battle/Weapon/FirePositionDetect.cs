/*
 * Counts the terrain-obstacle colliders that overlap this trigger and lets the linked avatar fire
 * by terrain only while none overlap. After each change it asks the avatar to judge again whether
 * it can fire. InitForRealWeapon links the avatar and applies the current state. DetachRelation
 * clears the list and recomputes before dropping the avatar, so the avatar is left allowed to
 * fire.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 开火点位检测区：开火点位进入地形障碍物时，禁止所属角色开火（CanFireByTerrain）
/// 挂在武器的开火点位（带触发碰撞体）上
/// </summary>
public class FirePositionDetect : MonoBehaviour
{
    [HideInInspector] public BasicAvatar RelativeAvatar;
    protected Collider m_DetectCollider;
    //当前处于检测区内的地形障碍物
    protected List<Collider> m_ObsInAreaList = new List<Collider>();

    protected virtual void Awake()
    {
        m_DetectCollider = GetComponent<Collider>();
    }

    /// <summary> 武器被装备时，关联武器和持有者 </summary>
    public void InitForRealWeapon(Weapon.BasicWeapon weapon)
    {
        RelativeAvatar = weapon.RelativeAvatar;
        UpdateCanFireByTerrain();
    }

    /// <summary> 武器被卸下时，解除关联并恢复持有者的开火许可 </summary>
    public void DetachRelation()
    {
        m_ObsInAreaList.Clear();
        UpdateCanFireByTerrain();
        RelativeAvatar = null;
    }

    public void ToggleSelf(bool toggle)
    {
        if (m_DetectCollider)
        {
            m_DetectCollider.enabled = toggle;
        }
        if (!toggle)
        {
            // Clearing by hand resets the permission without relying on exit callbacks from the
            // collider being turned off.
            m_ObsInAreaList.Clear();
            UpdateCanFireByTerrain();
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // The Contains check stops one collider from being counted twice, so a single exit removes
        // it.
        if (other.gameObject.layer == (int)LayerDefine.TerrainObs && !m_ObsInAreaList.Contains(other))
        {
            m_ObsInAreaList.Add(other);
            UpdateCanFireByTerrain();
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (m_ObsInAreaList.Remove(other))
        {
            UpdateCanFireByTerrain();
        }
    }

    protected void UpdateCanFireByTerrain()
    {
        // With no avatar linked the list still changes, and the next InitForRealWeapon applies it.
        if (!RelativeAvatar)
        {
            return;
        }
        RelativeAvatar.CanFireByTerrain = m_ObsInAreaList.Count == 0;
        RelativeAvatar.JudgeCanFire();
    }
}
