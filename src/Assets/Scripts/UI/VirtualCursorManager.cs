/*
 * Drives an on-screen cursor object that stands in for the hidden, window-locked system pointer,
 * and keeps one instance alive across scene loads through a static reference. Awake records the
 * screen size, and Start pushes the confirm/cancel button names to the input module. Start then
 * looks up the canvas, camera, parent and pool for the current base scene, and only after that
 * spawns the cursor into that pool. Each frame, in keyboard-and-mouse mode, the mouse position is
 * mapped into a fixed 1920x1080 local UI space. The query methods undo that mapping to return
 * screen or world positions.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using PathologicalGames;

/*
 * 管理虚拟光标的模块
 * 也就是玩家在使用 Controller搓手柄的时候 光标分为两种
 * 一种是虚拟光标 可以自由的在屏幕中移动 用于在菜单中使用虚拟的鼠标进行操作一些东西
 * 另外一种是跟随主角的光标 用于描绘攻击的方向 就是判断攻击方向的圆圈
 * 虚拟光标这个模块就是完成搓手柄情况下 第一种光标的行为 和管理
 */

/// <summary>
/// 虚拟光标管理器 不光可以负责鼠标 也可以负责手柄
/// </summary>
public class VirtualCursorManager : MonoBehaviour
{
    //管理器 单例
    /// <summary>
    /// 管理器 单例
    /// </summary>
    public static VirtualCursorManager VCursorMngIns;

    /// <summary>
    /// Receives the current confirm and cancel button names from UpdateCurrentActionButtonName
    /// during Start.
    /// </summary>
    [Tooltip("虚拟光标输入模块")]
    public VirtualCursorInputModule VCursorInputMd;

    /// <summary>
    /// Whatever is assigned here is replaced by the scene's pool in GetRelativeComponent before the
    /// cursor is spawned.
    /// </summary>
    [Tooltip("")]
    public SpawnPool UIPool;
    
    /// <summary>
    /// Prefab handed to the pool in SpawnMyCursor. VirtualCursorObj holds the spawned copy and is
    /// null whenever no cursor exists.
    /// </summary>
    [Tooltip("要生成的虚拟光标pre")]
    public GameObject CursorPre;
    //虚拟光标的gameobject
    public GameObject VirtualCursorObj;

    //鼠标所在屏幕位置
    [HideInInspector]
    public Vector3 CursorScreenPos;

    //关联组件
    protected Canvas UICanvas;
    /// <summary>
    /// Set per scene by GetRelativeComponent and used by GetCurrentCursorScreenPos, so that method
    /// needs GetRelativeComponent to have run first.
    /// </summary>
    protected Camera UICamera;
    protected Transform CursorParent;

    //屏幕宽高数值
    //本来这个是在Start中获取的值 但是因为有黑边模块 所以有时候可能会导致黑边出来之前的数值获取 导致出错
    //因此要看执行顺序 可能是要放到Awake中执行
    protected float m_ScreenW;
    /// <summary>
    /// Read once in Awake. A later resolution change reaches the mouse mapping only if
    /// GetScreenWidthAndHeight is called again.
    /// </summary>
    protected float m_ScreenH;

    //鼠标要跟随的目标位置
    protected Vector3 m_cursorFollowMousePos;

    //各个操作动作对应的按键名称
    protected string ConfirmButtonName_Mouse = "Fire1";
    /// <summary>
    /// These are axis names from Unity's Input Manager and must match entries defined there.
    /// </summary>
    protected string ConfirmButtonName_Controller = "Submit";
    protected string CancelButtonName_Mouse = "Fire2";
    protected string CancelButtonName_Controller = "Cancel";

    //当前所使用操作动作对应的按键名称
    protected string CurConfirmButtonName = "Fire1";
    /// <summary>
    /// UpdateCurrentActionButtonName overwrites both of these with the mouse names.
    /// </summary>
    protected string CurCancelButtonName = "Fire2";

    /// <summary>
    /// The static reference is set before anything else, so other scripts' Start methods can
    /// already use it.
    /// </summary>
    private void Awake()
    {
        //赋值管理器
        VCursorMngIns = this;

        // Keeps the manager and its cursor alive when scenes change. OnEnterMainLevelScene then
        // rebinds it to the new scene's UI.
        DontDestroyOnLoad(gameObject);
        //设置光标锁定在游戏窗口
        Cursor.lockState = CursorLockMode.Locked;
        //隐藏系统鼠标
        Cursor.visible = false;

        //获得屏幕宽高值
        GetScreenWidthAndHeight();
    }

    /// <summary>
    /// GetRelativeComponent must run before SpawnMyCursor, because the spawn uses the pool and
    /// parent that it assigns.
    /// </summary>
    void Start()
    {
        //更新当前操作游戏行为所对应的按键名称
        UpdateCurrentActionButtonName();

        //获取相关联组件
        GetRelativeComponent();

        //生成需要的光标UI
        SpawnMyCursor();
    }

    void Update()
    {
        //如果当前的光标对象为空 则直接结束执行  
        if (VirtualCursorObj == null) { return; }

        // Only keyboard-and-mouse moves the cursor here. In Controller mode the cursor stays where
        // it is.
        switch (TotalMMManager.TotalMMMng.InputEquipmentType)
        {
            case TotalMMManager.TypeOfInputEquipment.KeyboardAndMouse:

                // Worked example on a 1280x720 screen: the mouse at (1280,720) is offset to
                // (640,360) and then scaled to (640/1280*1920, 360/720*1080) = (960,540), the
                // top-right corner of the 1920x1080 UI space.
                MoveCtrl_ByMouse();

                break;
            case TotalMMManager.TypeOfInputEquipment.Controller:
                break;
        }
    }
    
    /// <summary>
    /// 获取屏幕宽高数值
    /// </summary>
    public void GetScreenWidthAndHeight()
    {
        m_ScreenW = Screen.width;
        m_ScreenH = Screen.height;
    }

    /// <summary>
    /// 生成需要的光标UI
    /// </summary>
    public void SpawnMyCursor()
    {
        // Needs UIPool and CursorParent from GetRelativeComponent. If they are unset, the spawn or
        // the parenting fails.
        VirtualCursorObj = UIPool.Spawn(CursorPre).gameObject;
        VirtualCursorObj.transform.SetParent(CursorParent);
        // Resetting after reparenting makes the cursor start at the parent's centre at unit scale,
        // whatever the pooled instance carried.
        VirtualCursorObj.transform.localPosition = Vector3.zero;
        VirtualCursorObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 销毁当前的光标对象
    /// </summary>
    public void DespawnCurrentCursor()
    {
        if (VirtualCursorObj)
        {
            // Clearing the reference makes Update skip movement and makes both position queries
            // return Vector3.zero until a cursor is spawned again.
            UIPool.Despawn(VirtualCursorObj.transform);
            VirtualCursorObj = null;
        }
    }
    
    /// <summary>
    /// 游戏开始的时候 获取相关联的组件
    /// </summary>
    public void OnEnterMainLevelScene()
    {
        // Same steps as Start but bound to the main-level UIManager. This method spawns a new
        // cursor without despawning one first.
        GetRelativeComponent();
        SpawnMyCursor();
    }
    
    // 根据当前所在场景的不同 获取不同的层级虚拟光标组件
    //当前是主菜单进来 或者是游戏内进来
    public void GetRelativeComponent()
    {
        // If the base scene matches neither case, the previously assigned components stay in
        // place.
        switch (TotalMMManager.TotalMMMng.CurBaseScene)
        {
            case TotalMMManager.GameBaseScene.TitleScene:

                UICanvas = TitleInterfaceMng.TitleInfMngIns.UICanvas;
                UICamera = TitleInterfaceMng.TitleInfMngIns.UICamera;

                CursorParent = TitleInterfaceMng.TitleInfMngIns.VCursorParent;
                UIPool = TitleInterfaceMng.TitleInfMngIns.UIPool;

                break;

            case TotalMMManager.GameBaseScene.MainLevel:

                UICanvas = UIManager.UIMInstance.UICanvas;
                UICamera = UIManager.UIMInstance.UICamera;

                CursorParent = UIManager.UIMInstance.VCursorParent;
                UIPool = UIManager.UIMInstance.UIPool;

                break;
        }
    }

    
    /// <summary>
    /// 用鼠标控制光标移动
    /// </summary>
    private void MoveCtrl_ByMouse()
    {
        //鼠标位置在UI上的位置 换算那这个值就是-960到960 然后-540到540
        //同时这个是准的 因为UI的全屏的坐标系就是在-960 到 960去了
        //而真正鼠标位置在 0-1920 
        //然后这个算出来的值是鼠标的真实位置

        //求鼠标在UI上的位置
        Vector3 cursorPosOnUI = Input.mousePosition + new Vector3(-m_ScreenW / 2, -m_ScreenH / 2, 0.0f);
        //上面求出来的值 还不可以直接用 因为屏幕分辨率不固定
        //UI的分辨率适配里数值是固定的长度 然后不管分辨率比例如何 长度都不变
        //这些数值是UI进行了改变的
        //而鼠标的位置数值 是照理来说的 没有受到伸展模式改变的影响 因此就不会发生变化 始终是0到1920 然后要换算
        //所以这里换算一下
        cursorPosOnUI = new Vector3(cursorPosOnUI.x / m_ScreenW * 1920, cursorPosOnUI.y / m_ScreenH * 1080, 0.0f);

        //将虚拟光标对象移动到鼠标位置
        VirtualCursorObj.transform.localPosition = cursorPosOnUI;
    }

    /// <summary>
    /// 用摇杆控制光标
    /// </summary>
    private void MoveCtrl_ByStick()
    {
    }

    


    /// <summary>
    /// 获取当前光标所在屏幕位置
    /// </summary>
    /// <returns></returns>
    public Vector3 GetCurrentCursorScreenPos()
    {
        if (VirtualCursorObj == null) { return Vector3.zero; }

        // The result is also cached in CursorScreenPos.
        CursorScreenPos = UICamera.WorldToScreenPoint(VirtualCursorObj.transform.position);

        return CursorScreenPos;
    }

    /// <summary>
    /// 获取光标当前在世界中的位置
    /// 不能直接用transform.position 来求
    /// 因为鼠标的position是-960到960
    /// 而这个时候的世界坐标 需要的是一个屏幕坐标系 方便以后转换到世界坐标系 举例来说就是
    /// 你的屏幕大小是1920*1080 那么你的屏幕坐标系 左下角是（0，0） 右上角是（1920，1080）这样的感觉
    /// 因此需要换算
    /// </summary>
    /// <returns></returns>
    public Vector3 GetCursorCurrentWorldPos()
    {
        if (VirtualCursorObj == null) { return Vector3.zero; }

        // Reverses the mouse mapping. On a 1280x720 screen, local (960,540) scales to (640,360),
        // and subtracting (-640,-360) gives screen (1280,720), which Camera.main turns into a
        // world point. The z value passed is the local z, which the mouse mapping sets to 0.
        Vector3 Temp_Pos = Camera.main.ScreenToWorldPoint(new Vector3(VirtualCursorObj.transform.localPosition.x / 1920 * m_ScreenW, VirtualCursorObj.transform.localPosition.y / 1080 * m_ScreenH, VirtualCursorObj.transform.localPosition.z) - new Vector3(-m_ScreenW / 2, -m_ScreenH / 2, 0.0f));
        // The depth is dropped so callers get a point on the z = 0 plane.
        Temp_Pos = new Vector3(Temp_Pos.x, Temp_Pos.y,0.0f);

        return Temp_Pos;
    }

    //--------------------------------------
    //更新当前操作游戏行为所对应的按键名称
    /// <summary>
    /// 更新当前操作游戏行为所对应的按键名称
    /// </summary>
    public void UpdateCurrentActionButtonName()
    {
        // The mouse names are used whatever the input device, and each name is copied into the
        // input module right after it is set.
        CurConfirmButtonName = ConfirmButtonName_Mouse;

        VCursorInputMd.CurConfirmButtonName = CurConfirmButtonName;

        CurCancelButtonName = CancelButtonName_Mouse;

        VCursorInputMd.CurCancelButtonName = CurCancelButtonName;
    }
}
