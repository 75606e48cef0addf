/*
 * Minimap tile for one dungeon room, spawned from a pool. OnSpawned gathers the link objects under
 * LinkObjParent. InitData binds the tile to its DungeonRoom and records which of its four link
 * indexes are open. ChangeRoomState then switches the body, unexplored, player-inside, marker and
 * icon objects to match one of four states. The open-link set is emptied in OnSpawned and filled
 * in InitData, and that order is what makes a reused tile forget the previous room's links.
 * Despawning hides the whole tile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LittleMapRoom : MonoBehaviour
{

    //SpwanPoll 会每次重新实例化，不会将此状态带入新的实例
    public enum StateOfRoom
    {
        //未探索，默认
        UnExplored, 

        //已探索
        Normal,

        //玩家正在房间
        PlayerInside,

        //该房间准备Despawn，在此之前将此房间设置为隐藏状态
        HideAll,
    }


    [HideInInspector]
    public LittleMapManager MyManager;

    [HideInInspector]
    public DungeonRoom RelativeDungRoom;



    [HideInInspector]
    //由于对应的标识图标系统需要能自定义布局，这里使用隐藏+赋值所有子物体的方案
    public Transform SpawnedLootBoxIcon;

    [HideInInspector]
    public Transform SpawnedDoorIcon;

    [Tooltip("新区域父节点")]
    public Transform LinkObjParent;

    [HideInInspector]
    public List<Transform> LinkTransList;

    [HideInInspector]
    //此列表会在区域刷出时随着一并刷出
    public List<GameObject> LinkList;

    [Tooltip("房间主体")]
    public GameObject NormalImg;

    [Tooltip("未探索图示")]
    public GameObject UnExploredImg;
    [Tooltip("普通房用_为探索状态下问号图标")]
    public GameObject UnExploredIcon4NromalRoom;


    [Tooltip("玩家进入图示")]
    public GameObject PlayerInsideImg;

    [Tooltip("对应的小地图传送器")]
    public LMTransfer MyLMTransfer;


    [Tooltip("房间对应RectTransform")]
    public RectTransform RelRectTran;

    [Tooltip("用于房间类型小地图标识的UI父物体")]
    public Transform RoomTypeIconRootParent;

    [Tooltip("用于有无战利品的小地图标识UI父物体")]
    //Icon的大小交由该布局组件控制
    public Transform RoomLootIconRootParent;

    public GridLayoutGroup RoomLootIconLayout;

    /// <summary>
    /// The last state applied by ChangeRoomState. The UnExplored case reads it so that it does not
    /// undo an explored room.
    /// </summary>
    public StateOfRoom RoomState;


    /// <summary>
    /// Open link indexes from 0 to 3. Each one is also an index into LinkList, so LinkObjParent
    /// needs more children than the highest open index.
    /// </summary>
    protected HashSet<byte> m_AvilLink = new HashSet<byte>();

    /// <summary>
    /// One slot per link direction, replaced with four empty slots on every InitData.
    /// </summary>
    public LittleMapRoad[] LinkedLMRoadArray = new LittleMapRoad[4];
  







    /// <summary>
    /// Pool callback. The lists are emptied before refilling so a reused tile keeps nothing from
    /// its last use. LinkList follows child order, so child i is link i.
    /// </summary>
    protected virtual void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        LinkTransList.Clear();
        LinkList.Clear();
        m_AvilLink.Clear();


        for (int i = 0; i < LinkObjParent.childCount; i++)
        {
            LinkList.Add(LinkObjParent.GetChild(i).gameObject);
        }


    }

    /// <summary>
    /// Hides every part of the tile and restores the loot icon layout's centred alignment.
    /// </summary>
    protected virtual void OnDespawned()
    {
        RoomState = StateOfRoom.UnExplored;
        ChangeRoomState(StateOfRoom.HideAll);
        RoomLootIconLayout.childAlignment = TextAnchor.MiddleCenter;
    }



    public void InitData(DungeonRoom relativeRoom, LittleMapManager manager)
    {
        RelativeDungRoom = relativeRoom;
        MyManager = manager;
        LinkedLMRoadArray = new LittleMapRoad[4];
        MyLMTransfer.InitData(this);

        // Only the values 0 to 3 are kept and any other value is dropped. A repeated index is
        // stored once, because the set ignores duplicates.
        for(int i = 0; i < RelativeDungRoom.CurOpenedLinkIndex.Count; i++)
        {
            switch (RelativeDungRoom.CurOpenedLinkIndex[i])
            {
                case 0:
                    m_AvilLink.Add(0);
                    break;
                case 1:
                    m_AvilLink.Add(1);
                    break;
                case 2:
                    m_AvilLink.Add(2);
                    break;
                case 3:
                    m_AvilLink.Add(3);
                    break;
            }

        }

    }

    //打开/关闭小地图中的区域对象(主要用来实现隐藏未探索部分，仅开启拥有连接点的部分)
    public void ToggleShowSelf(bool toggle)
    {

        // Links in the open set are switched on for either value of toggle. Only the room body
        // follows the flag.
        foreach (var i in m_AvilLink)
        {
            LinkList[i].SetActive(true);
            
        }

        NormalImg.SetActive(toggle);


    }

    public void ShowSpecificLink(int linkIndex)
    {
       // Works on any LinkList index, whether or not it is open. The index must be below
       // LinkList.Count.
       LinkList[linkIndex].SetActive(true);

    }

    public void ShowLink()
    {

        foreach (var i in m_AvilLink)
        {
            LinkList[i].SetActive(true);

        }

        RoomLootIconRootParent.gameObject.SetActive(true);
        RoomTypeIconRootParent.gameObject.SetActive(true);
        
    }

    /// <summary>
    /// Hides every link, open or not, whereas ShowLink only touches the open ones.
    /// </summary>
    public void HideLink()
    {
        for (int i = 0; i < LinkList.Count; i++)
        {
            LinkList[i].SetActive(false);
        }

        RoomTypeIconRootParent.gameObject.SetActive(false);
        RoomLootIconRootParent.gameObject.SetActive(false);

    }

    public void ChangeRoomState(StateOfRoom targetRoomState)
    {
        switch(targetRoomState)
        {
            // Explored room that the player is not in.
            case StateOfRoom.Normal:
                //区域本体
                NormalImg.SetActive(true);

                //未探索背景
                UnExploredImg.SetActive(false);

                //玩家进入此房间背景
                PlayerInsideImg.SetActive(false);
 
                //与下个区域之间的连接线
                ShowLink();

                //连接
                MyLMTransfer.gameObject.SetActive(true);


                //房间类型标识
                RoomTypeIconRootParent.gameObject.SetActive(true);


                //战利品标识(当前用于标识是否有战利品）
                RoomLootIconRootParent.gameObject.SetActive(true);

                //未探索问号
                UnExploredIcon4NromalRoom.SetActive(false);

                RoomState = StateOfRoom.Normal;
                break;
            
            // Shows the same set as Normal, plus the player-inside background.
            case StateOfRoom.PlayerInside:
                NormalImg.SetActive(true);
                UnExploredImg.SetActive(false);
                UnExploredIcon4NromalRoom.SetActive(false);

                PlayerInsideImg.SetActive(true);
                MyLMTransfer.gameObject.SetActive(true);

                //房间类型标识
                RoomTypeIconRootParent.gameObject.SetActive(true);

                //战利品标识(当前用于标识是否有战利品）
                RoomLootIconRootParent.gameObject.SetActive(true);

                ShowLink();

                RoomState = StateOfRoom.PlayerInside;
                break;

            case StateOfRoom.UnExplored:

                // Once a room is Normal it never returns to UnExplored, so explored rooms stay
                // revealed. A room in PlayerInside or HideAll can still be set to UnExplored.
                if (RoomState == StateOfRoom.Normal) return;
                
                    NormalImg.SetActive(false);
                    UnExploredImg.SetActive(true);

                    PlayerInsideImg.SetActive(false);
                    MyLMTransfer.gameObject.SetActive(false);

                
                //房间类型标识
                RoomTypeIconRootParent.gameObject.SetActive(true);


                //战利品标识(当前用于标识是否有战利品）
                RoomLootIconRootParent.gameObject.SetActive(true);              

                RoomState = StateOfRoom.UnExplored;

                //只有普通房间要显示问号部分
                if(RelativeDungRoom.RoomClass == DungeonRoom.ClassOfRoom.BossRoom)
                {
                    break;
                }
                else if (RelativeDungRoom.RoomClass == DungeonRoom.ClassOfRoom.EndRoom)
                {
                    break;
                }
                else
                {
                    UnExploredIcon4NromalRoom.SetActive(true);
                }


                

                break;
            // Used on despawn. Everything is turned off, including all links and not only the open
            // ones.
            case StateOfRoom.HideAll:

                NormalImg.SetActive(false);
                UnExploredImg.SetActive(false);
                UnExploredIcon4NromalRoom.SetActive(false);

                PlayerInsideImg.SetActive(false);
                MyLMTransfer.gameObject.SetActive(false);

                RoomState = StateOfRoom.HideAll;

                HideLink();

                RoomTypeIconRootParent.gameObject.SetActive(false);

                //战利品标识(当前用于标识是否有战利品）
                RoomLootIconRootParent.gameObject.SetActive(false);


                break;


        }
    }

    //Transfer同级对象
    public void ShutdwonHighlight()
    {
        // Turns off the outline on this room's transfer marker and changes nothing else about the
        // marker.
        MyLMTransfer.OutlineImage.SetActive(false);
    }
  
}
