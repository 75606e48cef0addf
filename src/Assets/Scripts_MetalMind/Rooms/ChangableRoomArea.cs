/*
 * Gathers, for one room area, the objects that need render sorting and the animated gizmos. It
 * scans the direct children of the configured parent transforms and links each sortable object to
 * MyDungRoom.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 房间的可变区域（门口的原始区域 / 开门后生成的新区域RoomNewArea），
/// 收集区域内需要渲染排序的物体和带动画的Gizmos，交给所属房间统一管理
/// </summary>
public class ChangableRoomArea : MonoBehaviour
{
    [HideInInspector] public DungeonRoom MyDungRoom;

    [Tooltip("需要渲染排序的物体的父节点组")]
    public List<Transform> SortObjParentGroup = new List<Transform>();
    [Tooltip("带动画的Gizmos的父节点组")]
    public List<Transform> AnimedGizParentGroup = new List<Transform>();

    [HideInInspector] public List<BasicObj> NeedRenderSortObjList = new List<BasicObj>();
    [HideInInspector] public List<BasicGizmos> AreaAnimedGizmosList = new List<BasicGizmos>();

    protected virtual void OnSpawned()
    {
        NeedRenderSortObjList.Clear();
        AreaAnimedGizmosList.Clear();
    }

    protected virtual void Start()
    {
    }

    /// <summary> 收集区域内需要渲染排序的物体和带动画的Gizmos </summary>
    public virtual void AssignRenderSortObj()
    {
        // Both lists are rebuilt from scratch, so repeated calls do not duplicate entries.
        NeedRenderSortObjList.Clear();
        AreaAnimedGizmosList.Clear();

        for (int i1 = 0; i1 < SortObjParentGroup.Count; ++i1)
        {
            // Only direct children are scanned, and children without the component are skipped.
            // For example, parents with 3 and 2 children, one lacking BasicObj, give 4 entries.
            for (int i2 = 0; i2 < SortObjParentGroup[i1].childCount; ++i2)
            {
                var sortObj = SortObjParentGroup[i1].GetChild(i2).GetComponent<BasicObj>();
                if (sortObj == null) continue;
                NeedRenderSortObjList.Add(sortObj);
                // MyDungRoom must be set before this call, since it is the room every object gets
                // linked to.
                sortObj.AssignRelativeRoom(MyDungRoom);
            }
        }
        for (int i1 = 0; i1 < AnimedGizParentGroup.Count; ++i1)
        {
            for (int i2 = 0; i2 < AnimedGizParentGroup[i1].childCount; ++i2)
            {
                var giz = AnimedGizParentGroup[i1].GetChild(i2).GetComponent<BasicGizmos>();
                if (giz != null) AreaAnimedGizmosList.Add(giz);
            }
        }
    }
}
