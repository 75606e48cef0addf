/*
 * Lets the game manager sort this sprite's draw order among other objects. Objects flagged
 * IfRenderSortOnSpawned join the manager's render-sort list in InitRenderToggle, which runs from
 * both OnSpawned and Start, and leave it on despawn. The manager then hands back a sorting order
 * through UpdateSpriteRenderSort. The shadow is switched on at init.
 */
using UnityEngine;

public class BasicObj : MonoBehaviour
{
    [Tooltip("是否在生成时就加入总渲染排序")]
    public bool IfRenderSortOnSpawned;
    [Tooltip("决定基础渲染层级的图片")]
    public SpriteRenderer BaseSprite;
    [Tooltip("用于判断远近的点")]
    public Transform BasePoint;
    [Tooltip("是否有影子")]
    public bool IfHasShadow;
    [Tooltip("影子sprite")]
    public SpriteRenderer ShadowSprite;
    protected int m_shadowRenderSortIndex;
    [HideInInspector]
    public DungeonRoom RelativeDungRoom;
    protected virtual void OnSpawned()
    {
        InitRenderToggle();
    }
    protected virtual void OnDespawned()
    {
        if (IfRenderSortOnSpawned)
        {
            ToggleRenderSort(false);
        }
    }
    protected virtual void Start()
    {
        InitRenderToggle();
    }
    protected void InitRenderToggle()
    {
        if (IfRenderSortOnSpawned)
        {
            ToggleRenderSort(true);
        }
        // Read once here; every later shadow update reuses this cached value rather than the order
        // the manager passes in.
        m_shadowRenderSortIndex = MetalMindGameManager.GMInstance.ShadowRenderSort;
        if (IfHasShadow)
        {
            ShadowSprite.gameObject.SetActive(true);
        }
    }
    public virtual void AssignRelativeRoom(DungeonRoom room)
    {
        RelativeDungRoom = room;
    }
    /// <summary>
    /// Objects missing BasePoint or BaseSprite return at once, so they are neither added to nor
    /// removed from the manager's list.
    /// </summary>
    public virtual void ToggleRenderSort(bool toggle)
    {
        bool b_on = true;
        //先检查自己有没有所需要的渲染部分
        if (BasePoint == null || BaseSprite == null)
        {
            return;
        }
        if (!toggle)
        {
            MetalMindGameManager.GMInstance.RemoveFromRenderSortList(this);
        }else if(toggle == b_on)
        {
            //加到渲染控制的队列里面
            MetalMindGameManager.GMInstance.AddToRenderSortList(this);
        }
    }
    public virtual void UpdateSpriteRenderSort(int orderinlayer)
    {
        if (BaseSprite)
        {
            BaseSprite.sortingOrder = orderinlayer;
            // The shadow is written only when BaseSprite exists, and its order stays fixed while
            // the body's order changes.
            if (IfHasShadow)
            {
                ShadowSprite.sortingOrder = m_shadowRenderSortIndex;
            }
        }
    }
}
