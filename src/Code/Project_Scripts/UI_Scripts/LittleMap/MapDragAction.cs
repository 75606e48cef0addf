/*
 * Lets the player drag the minimap panel with the pointer while keeping its anchored position
 * inside a border box. InitData runs from Start, reads the UI canvas and camera, and derives the
 * four border values from the canvas size minus two margins. OnPointerDown stores the offset from
 * the pointer to the panel's anchor. OnDrag converts each pointer position to canvas space and
 * moves the anchor to offset plus pointer, but pins an axis at a border while the pointer keeps
 * pushing outward. Pointer up and end of drag zero the offset. Every handler does nothing unless
 * the game state is Ongoing.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class MapDragAction : MonoBehaviour,IPointerDownHandler,
    IDragHandler, IPointerUpHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{

    //自己所在的画布，要求使用的画布不缩放，保持1:1参照UI分辨率。
    protected RectTransform RootCanvas;
    //使用的UI相机
    protected Camera m_UICamera;

    /// <summary>
    /// The dragged panel. The border values are compared with its anchoredPosition.
    /// </summary>
    protected RectTransform myRect;

    //单击点击点到锚点(小地图中心点)的差值
    protected Vector2 OriginOffset;

    //期望小地图拖至的位置（或者说：鼠标此刻应该在的点）
    protected Vector2 ExpectDragPos;

    //当前帧鼠标点击时鼠标点击屏幕的点在画布中的位置
    Vector2 dragCanvasPos;

    //上一帧鼠标点击时鼠标点击屏幕的点在画布中的位置
    Vector2 lastDragPos;

    //鼠标的拖拽方向矢量
    Vector2 dragVec;

    //画布的尺寸应等于Screen.Height/Screen.Width
    //鼠标移动范围，需要按照自己画布的尺寸配置
    public float m_LeftBorderX;

    public float m_RightBorderX;

    public float m_UpBorderY;

    public float m_DownBorderY;



    /// <summary>
    /// Margin kept between the anchor and the left and right canvas edges. The vertical margin does
    /// the same for the top and bottom.
    /// </summary>
    [Tooltip("地图中心距离水平边界临界值")]
    public float EffectDragPosBorderDis_H = 60.0f;

    [Tooltip("地图中心距离竖直边界临界值")]
    public float EffectDragPosBorderDis_V = 90.0f;


    void Start()
    {
        InitData();
    }

    //IPointerDownHandler interface实现，用于实现小地图锚点范围

    //一开始按下时会调用，首帧没有Drag
    public void OnPointerDown(PointerEventData eventData)
    {

        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;

        //获取鼠标当前点击位置
        var _vec = eventData.position;
        var _localPos = new Vector2();

        //将屏幕坐标转化为画布中的坐标（UI坐标）
        //p1是RootCanvas
        //p3是存储输出的localpos
        bool ismouseinscreen = RectTransformUtility.ScreenPointToLocalPointInRectangle(RootCanvas, _vec, m_UICamera, out _localPos);
        // If the pointer cannot be mapped onto the canvas plane, the previous offset is kept.
        if (ismouseinscreen)
        {
            //锚点到鼠标的偏差值
            OriginOffset = myRect.anchoredPosition - _localPos;
           
        }

    }

    //IDragHandler interface实现，用于实现小地图锚点范围

    public void OnDrag(PointerEventData eventData)
    {

        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;


        //获取鼠标当前点击位置
        var _vec = eventData.position;

        //将屏幕坐标转化为画布中的坐标（UI坐标）
        //p1是RootCanvas
        //p3是存储输出的localpos
        bool ismouseinscreen = RectTransformUtility.ScreenPointToLocalPointInRectangle(RootCanvas, _vec, m_UICamera, out dragCanvasPos);
        if (ismouseinscreen)
        {
            //找出鼠标的是否是贴合范围边缘移动，
            dragVec = (dragCanvasPos - lastDragPos).normalized;//将矢量规一化

   
  

            //在框框内部。
            //避免必须沿边缘拖拽才能保持贴边
            if (myRect.anchoredPosition.x > m_LeftBorderX)
            {
                if (myRect.anchoredPosition.x < m_RightBorderX)
                {
                    if (myRect.anchoredPosition.y > m_DownBorderY)
                    {
                        if (myRect.anchoredPosition.y < m_UpBorderY)
                        {
                            //先据实更新，根据更新后的边界附近位置调整
                            myRect.anchoredPosition = OriginOffset + dragCanvasPos;

                            Debug.Log("在范围内，Pos: " );

                            //不重复执行
                            lastDragPos = dragCanvasPos;
                            return;

                        }
                    }
                }
            }


            //防止出现DragVec(0,0)
            //当鼠标没移动时，DragVec会变为(0,0),而导致锚点不移动



            if (dragVec != Vector2.zero)
            {

                // Where the panel would go without clamping. Only the free axis of a pinned border
                // uses it.
                ExpectDragPos = OriginOffset + dragCanvasPos;

                //判断x轴上以及y轴上是否出现了超出范围的情况
                //即鼠标接下来的坐标若超出当前边界，则理论上会导致小地图锚点超出拖拽范围(比如拖右，并且Y方向上的值在临界值附近时，会出现这种情况)，通过特殊处理将其锚点固定在临界位置

                //左侧临界值处理
                if (myRect.anchoredPosition.x <= m_LeftBorderX)
                {

                    //如果鼠标的Drag向量在x方向是负的，即向接近边界的方向移动的，直接锚死x轴坐标
                    if (dragVec.x <= 0)
                    {
                        Debug.Log("超出左边界...DragVec:  ");
                        // Worked case with the left border at -900. An offset of (0, 0) and a
                        // pointer at (-950, 100) pin the anchor to (-900, 100), and the offset
                        // becomes (50, 0). If the pointer then moves right to (-940, 100), the
                        // else branch puts the anchor at (-890, 100). The panel therefore leaves
                        // the border as soon as the pointer turns back, without waiting for it to
                        // return to -900.
                        myRect.anchoredPosition = new Vector2(m_LeftBorderX, ExpectDragPos.y);

                        //调整现在的偏差值，以便得到下一个期望点位
                        OriginOffset = myRect.anchoredPosition - dragCanvasPos;


                        //这里处理自动滑动的情况
                        if (myRect.anchoredPosition.y >= m_UpBorderY && dragVec.y >= 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_LeftBorderX, m_UpBorderY);
                        }


                        if (myRect.anchoredPosition.y <= m_DownBorderY && dragVec.y <= 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_LeftBorderX, m_DownBorderY);
                        }

                    }
                    //鼠标的x方向向量不是往临界值方向移动的，小地图锚点可以正常移动
                    else
                    {
                        Debug.Log("在左回撤  Vec: " + dragVec + "DragPos: " + dragCanvasPos + "  fixedVec: " + OriginOffset);
                        myRect.anchoredPosition = OriginOffset + dragCanvasPos;
                    }



                }

                // The four border checks run one after another on the updated anchor. A drag into
                // a corner can therefore pass through a horizontal check and then a vertical check
                // in the same event.
                if (myRect.anchoredPosition.x >= m_RightBorderX)
                {
                    if (dragVec.x > 0)
                    {
                        Debug.Log("超出右边界...DragVec:  " + dragVec);
                        // Mirrors the left border: x is pinned, y follows the pointer, and the
                        // offset is recomputed.
                        myRect.anchoredPosition = new Vector2(m_RightBorderX, ExpectDragPos.y);
                        OriginOffset = myRect.anchoredPosition - dragCanvasPos;

                        if (myRect.anchoredPosition.y >= m_UpBorderY && dragVec.y > 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_RightBorderX, m_UpBorderY);
                        }


                        if (myRect.anchoredPosition.y <= m_DownBorderY && dragVec.y < 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_RightBorderX, m_DownBorderY);
                        }

                    }
                    else
                    {
                        myRect.anchoredPosition = OriginOffset + dragCanvasPos;

                    }


                }



                //上侧临界值处理
                if (myRect.anchoredPosition.y >= m_UpBorderY)
                {
                    if (dragVec.y > 0)
                    {
                        Debug.Log("超出上边界...DragVec:  " + dragVec);
                        // For the top and bottom the roles swap: y is pinned and x follows the
                        // pointer.
                        myRect.anchoredPosition = new Vector2(ExpectDragPos.x, m_UpBorderY);
                        OriginOffset = myRect.anchoredPosition - dragCanvasPos;

                        if(myRect.anchoredPosition.x <= m_LeftBorderX && dragVec.x <= 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_LeftBorderX, m_UpBorderY);
                        }
                        

                        if (myRect.anchoredPosition.x >= m_RightBorderX && dragVec.x >= 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_RightBorderX, m_UpBorderY);
                        }
                    }
                    else
                    {
                        myRect.anchoredPosition = OriginOffset + dragCanvasPos;

                    }

                }

                //下侧的临界值处理
                if (myRect.anchoredPosition.y <= m_DownBorderY)
                {
                    if (dragVec.y < 0)
                    {
                        Debug.Log("超出下边界...DragVec:  " + dragVec);
                        myRect.anchoredPosition = new Vector2(ExpectDragPos.x, m_DownBorderY);
                        OriginOffset = myRect.anchoredPosition - dragCanvasPos;

                        if (myRect.anchoredPosition.x <= m_LeftBorderX && dragVec.x <= 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_LeftBorderX, m_DownBorderY);
                        }

                        if (myRect.anchoredPosition.x >= m_RightBorderX && dragVec.x >= 0)
                        {
                            myRect.anchoredPosition = new Vector2(m_RightBorderX, m_DownBorderY);
                        }

                    }
                    else
                    {
                        myRect.anchoredPosition = OriginOffset + dragCanvasPos;

                    }

                }


            }


            // Kept for the next event's direction. The inside branch above stores it before
            // returning.
            lastDragPos = dragCanvasPos;

        }
        else
        {
            //如果拖出画面属于该脚本的的UI对象外，打印文字
            Debug.Log("Drag Out Obj");
        }

    }

    //IPointerUpHandler interface实现，用于实现小地图锚点范围
    public void OnPointerUp(PointerEventData eventData)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;


        //鼠标松开时，偏差值归零回备（解除鼠标与小地图锚点绑定关系，使得小地图锚点无法再移动）
        OriginOffset = Vector2.zero;

    }

    //IEndDragHandler interface实现，用于实现小地图锚点范围，防止拖出界后无法再次拖入界内
    public void OnEndDrag(PointerEventData eventData)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;


        //鼠标松开时，偏差值归零回备（解除鼠标与小地图锚点绑定关系，使得小地图锚点无法再移动）
        OriginOffset = Vector2.zero;

    }



    //IPointerEnterHandler，鼠标进入UI对象时调用
    public void OnPointerEnter(PointerEventData eventData)
    {

        // Only the game-state guard runs here. There is no hover behaviour.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;
    }

    //IPointerExitHandler，鼠标离开UI对象时调用

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;
    }



    public void InitData()
    {
        // UIManager's canvas and camera must exist when Start runs.
        RootCanvas = UIManager.UIMInstance.UICanvas.GetComponent<RectTransform>();

        m_UICamera = UIManager.UIMInstance.UICamera;

        myRect = GetComponent<RectTransform>();


        //初始化临界值
        m_LeftBorderX = -RootCanvas.sizeDelta.x / 2 + EffectDragPosBorderDis_H;
        m_RightBorderX = RootCanvas.sizeDelta.x / 2 - EffectDragPosBorderDis_H;

        m_UpBorderY = RootCanvas.sizeDelta.y / 2 - EffectDragPosBorderDis_V;
        m_DownBorderY = -RootCanvas.sizeDelta.y / 2 + EffectDragPosBorderDis_V;

        dragVec = Vector2.zero;

    }

}
