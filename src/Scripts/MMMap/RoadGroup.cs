/*
 * Road segment placed between rooms. It holds its road units, the wall colliders along it and the
 * minimap road object assigned to it. ExpandWallCollider stretches every wall collider by a
 * whole-number factor along the axis set by ExpandType. AssignRelativeData records which room sort
 * indices and link position the road starts from. OnDespawned clears the units, the expansion and
 * the map link, so a pooled instance starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadGroup : MonoBehaviour
{
    #region 变量
    public enum TypeOfExpand
    {
        Horizontal,//水平延长
        Vertical//垂直延长
    }

    public List<RoadUnit> RoadUnitList;
    public Transform RoadUnitParent;

    public TypeOfExpand ExpandType;
    public List<Collider> WallColliderList;//路径对应墙体Colliders

    [Tooltip("小地图缩略图Prefab")]
    public GameObject LMRoadPrefab;
    [HideInInspector]
    public LittleMapRoad MyLMRoad;

    [HideInInspector]
    public int[] LinkStartRoomSortIndex;
    [HideInInspector]
    public int LinkStartPosIndex;

    [HideInInspector]
    public int ExpandTimes = 1;

    #endregion

    public void OnSpawned()
    {

    }

    public void OnDespawned()
    {
        RoadUnitList.Clear();
        // Back to the default of 1 so that a reused road doesn't keep the previous stretch.
        ExpandTimes = 1;
        MyLMRoad = null;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AssignRelativeData(int[] roomSortIndex,int linkPosIndex)
    {
        LinkStartRoomSortIndex = roomSortIndex;
        LinkStartPosIndex = linkPosIndex;
    }

    public void ExpandWallCollider(int expandTimes)
    {
        // Stored before the colliders are scaled; it is also reset on despawn.
        ExpandTimes = expandTimes;

        for(int i = 0;i <WallColliderList.Count;i++)
        {
            switch (ExpandType)
            {
                //目前的实现方式只能是整数，但目前没必要实现半格地图块，保证地图房间对齐好编辑
                case TypeOfExpand.Horizontal:

                    // Sets the scale outright rather than multiplying it; with expandTimes 3, each
                    // wall becomes (3, 1, 1).
                    WallColliderList[i].transform.localScale = new Vector3(expandTimes, 1, 1);
                    break;
                case TypeOfExpand.Vertical:

                    // Vertical roads stretch on local y, for example (1, 3, 1) for a factor of 3.
                    WallColliderList[i].transform.localScale = new Vector3(1, expandTimes, 1);
                    break;
            }
        }
    }

    public void AssignLMRoad(LittleMapRoad lmr)
    {
        MyLMRoad = lmr;
    }
}
