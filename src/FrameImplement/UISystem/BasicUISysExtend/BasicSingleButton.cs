using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PathologicalGames;
using DG.Tweening;

//所有非技能的普通UI一定要用这个 中间层 
//这个是单按钮UI Basic层级 除了一个按钮 没有文字等其他东西


/// <summary>
/// 单按钮UI本体类
/// 所有的单按钮ui都是这个中间层 不管是技能 图标等等 还是菜单界面等 都是
/// </summary>
public class BasicSingleButton : BasicUI
{
    /// <summary>
    /// 按钮上的Image
    /// </summary>
    protected Image m_ButtonImage;

    //按钮部分


    /// <summary>
    /// 本体的Button组件
    /// </summary>
    [HeaderAttribute("单个按钮UI")]
    [HideInInspector]
    public Button MyButtonComp;

    /// <summary>
    /// Button上的统一的UI按钮事件监听脚本组件
    /// </summary>
    [HideInInspector]
    public UIEventListener MyEventListener;

    /// <summary>
    /// 光标是否进入了按钮
    /// </summary>
    [HideInInspector]
    public bool IfPointerHasEnter;

    /// <summary>
    /// 是否可被选中
    /// </summary>
    [Tooltip("是否可成为被选中状态")]
    public bool CanBeChosenState;

    /// <summary>
    /// 是否处于选中状态
    /// </summary>
    [HideInInspector]
    public bool IfHasBeenChosen;

    /// <summary>
    /// 悬停时的Image提示
    /// </summary>
    [Tooltip("光标悬停时的Image")]
    public Image ImageOnPEnter;

    /// <summary>
    /// 当被选中时候的Image提示 
    /// </summary>
    [Tooltip("选中时的Image")]
    public Image ImageOnChosen;

    /// <summary>
    /// UI的相关文本信息
    /// </summary>
    [Tooltip("常规状态下显示的文本")]
    public Text RelText;

    /// <summary>
    /// 进入UI的相关文本信息
    /// </summary>
    [Tooltip("鼠标进入状态下显示的文本")]
    public Text RelTextOnPEnter;

    /// <summary>
    /// 选中时候的相关文本信息
    /// </summary>
    [Tooltip("选中状态下显示的文本")]
    public Text RelTextOnChoose;

    /// <summary>
    /// 关联的相关类别的基础信息展示框UI
    /// </summary>
    [Tooltip("关联的弹出信息框")]
    public BasicPureInfoBoxUI MyPureInfoBox;

    /// <summary>
    /// 信息框的展示位置
    /// </summary>
    [Tooltip("信息框出现的位置")]
    public RectTransform InfoBoxShowTrans;

    /// <summary>
    /// 是否可以鼠标悬停
    /// </summary>
    [Tooltip("是否可成为光标悬停状态")]
    public bool CanBePEnterState = true;

    /// <summary>
    /// 从对象池中Spawn出来的时候调用
    /// </summary>
    /// <param name="pool"></param>
    public override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);
    }

    /// <summary>
    /// 消失到对象池的时候调用
    /// </summary>
    public override void OnDespawned()
    {
        base.OnDespawned();

        // Pooled buttons are reused, so hover and chosen highlights are cleared here to avoid
        // stale state on the next spawn.
        ClearAllSelectState();
    }

    protected override void Awake()
    {
        // InitButton runs after the base Awake, so the components and listener hooks exist before
        // any event arrives.
        base.Awake();

        //初始化按钮
        InitButton();
    }

    /// <summary>
    /// 初始化按钮UI
    /// </summary>
    public void InitButton()
    {
        //初始化本体Button组件
        MyButtonComp = GetComponent<Button>();

        //初始化button上的UI事件监听脚本
        MyEventListener = GetComponent<UIEventListener>();

        //给本体UI赋值类型
        UIType = TypeOfUI.SingleButton;

        //获取本体Image组件
        m_ButtonImage = GetComponent<Image>();

        //默认关闭展示性Image
        if (ImageOnPEnter) { ImageOnPEnter.gameObject.SetActive(false); }
        // Highlight images start hidden; ChangeButtonActionState shows them later.
        if (ImageOnChosen) { ImageOnChosen.gameObject.SetActive(false); }

        //----------UI点击事件监听的事件委托添加逻辑

        if (MyEventListener)
        {
            //先添加来自UIEventListener脚本的两个按钮的点击事件监听
            MyEventListener.OnPConfirmButtonClick += ExePFunc_ConfirmButtonClick;
            // Handlers are only added, never removed. Calling InitButton again makes each one fire
            // twice.
            MyEventListener.OnPCancelButtonClick += ExePFunc_CancelButtonClick;

            //添加鼠标悬停事件进入和离开事件的监听
            MyEventListener.OnPEnter += ExePFunc_PointerEnter;
            MyEventListener.OnPExit += ExePFunc_PointerExit;

            //添加Down事件监听
            MyEventListener.OnPConfirmButtonDown += ExePFunc_ConfirmButtonDown;
            MyEventListener.OnPConfirmButtonUp += ExePFunc_ConfirmButtonUp;

            //添加Cancel键的Down和Up事件监听
            MyEventListener.OnPCancelButtonDown += ExePFunc_CancelButtonDown;
            MyEventListener.OnPCancelButtonUp += ExePFunc_CancelButtonUp;
        }
        //----------UI点击事件监听的事件委托添加逻辑
    }

    //-----------------------UI事件监听的事件逻辑
    //--------------------重要

    /// <summary>
    /// 点击事件监听
    /// </summary>
    public virtual void ExePFunc_ConfirmButtonClick()
    {
        // Needs a Button on the same object, otherwise MyButtonComp is null. A non-interactable
        // button ignores the click.
        if (!MyButtonComp.interactable) { return; }

        //执行基本的UI功能
        PointerFunc_ConfirmButtonClick();
    }

    public virtual void ExePFunc_CancelButtonClick()
    {
        if (!MyButtonComp.interactable) { return; }

        //执行基本的UI功能
        PointerFunc_CancelButtonClick();
    }

    /// <summary>
    /// 鼠标悬停事件监听
    /// </summary>
    public virtual void ExePFunc_PointerEnter()
    {
        if (!MyButtonComp.interactable) { return; }

        //执行鼠标进入UI方法
        PointerFunc_PEnter();
    }

    /// <summary>
    /// 鼠标离开事件监听
    /// </summary>
    public virtual void ExePFunc_PointerExit()
    {
        // Exit is gated too, so a button made non-interactable while hovered keeps its hover state
        // unless ToggleInteractPermit clears it.
        if (!MyButtonComp.interactable) { return; }

        //执行鼠标离开UI方法
        PointerFunc_PExit();

        //鼠标离开同时视为 鼠标没有处于Down也没处于Up
        ExePFunc_ConfirmButtonUp();
        // Leaving counts as releasing both buttons, so a press dragged off the button does not
        // stay down.
        ExePFunc_CancelButtonUp();
    }

    //Down相关

    /// <summary>
    /// Confirm类似于确认键 是鼠标的左键或者是对应控制器的 Submit键
    /// </summary>
    public virtual void ExePFunc_ConfirmButtonDown()
    {
        if (!MyButtonComp.interactable) { return; }

        //执行鼠标按下方法
        PointerFunc_ConfirmButtonDown();
    }

    /// <summary>
    /// 抬起事件 不检查交互许可 始终执行
    /// </summary>
    public virtual void ExePFunc_ConfirmButtonUp()
    {
        // Not gated, so a press that began while interactable still gets its release after
        // interaction is turned off.
        PointerFunc_ConfirmButtonUp();
    }

    /// <summary>
    /// Cancel类似于返回键 是鼠标的右键或者是对应控制器的 B键
    /// </summary>
    public virtual void ExePFunc_CancelButtonDown()
    {
        if (!MyButtonComp.interactable) { return; }

        //执行鼠标按下方法
        PointerFunc_CancelButtonDown();
    }

    public virtual void ExePFunc_CancelButtonUp()
    {
        PointerFunc_CancelButtonUp();
    }

    //-------------------------------


    //------------基础功能实现方法
    //--------------------重要

    //UIEventListener脚本的事件点击事件以及鼠标悬停事件函数
    //点击事件
    public virtual void PointerFunc_ConfirmButtonClick()
    {
        //方法内容
        if (CanBePEnterState)
        {
            // A click drops the hover highlight; the chosen state is left untouched.
            ChangeButtonActionState(1, false);
        }
    }

    public virtual void PointerFunc_CancelButtonClick()
    {
        //方法内容
        if (CanBePEnterState)
        {
            ChangeButtonActionState(1, false);
        }
    }

    //鼠标悬停事件进入
    public virtual void PointerFunc_PEnter()
    {
        //改变UI状态 进入光标悬停状态
        if (CanBePEnterState) { ChangeButtonActionState(1, true); }
    }

    //鼠标悬停事件离开
    public virtual void PointerFunc_PExit()
    {
        //退出光标悬停状态
        if (CanBePEnterState) { ChangeButtonActionState(1, false); }
    }

    //Down抬起事件

    public virtual void PointerFunc_ConfirmButtonDown()
    {

    }

        /// <summary>
        /// Up函数也是一样 鼠标左键类似于确认键 右键类似于Cancel键 也就是PC端进来的四个事件 搓手柄进来的暂时也是这四个事件
        /// </summary>
       public virtual void PointerFunc_ConfirmButtonUp()
       {
           
       }

       public virtual void PointerFunc_CancelButtonDown()
       {
        
       }



       public virtual void PointerFunc_CancelButtonUp()
       {
           
       }

    //-------------------------------

    //----------------其他的状态处理方法

    /// <param name="actionIndex">状态索引 1对应的是光标悬停状态 2对应的是选中状态</param>
    /// <param name="toggle">开关</param>
    public virtual void ChangeButtonActionState(int actionIndex, bool toggle)
    {
        // Index 1 is hover and 2 is chosen; any other index does nothing.
        switch (actionIndex)
        {
            case 1:

                // With CanBePEnterState false, IfPointerHasEnter keeps its current value.
                if (CanBePEnterState)
                {
                    //然后对关联组件进行操作
                    //展示相关UI元素
                    if (ImageOnPEnter) { ImageOnPEnter.gameObject.SetActive(toggle); }
                    if (RelTextOnPEnter) { RelTextOnPEnter.gameObject.SetActive(toggle); }

                    //切换状态
                    IfPointerHasEnter = toggle;
                }

                break;

            case 2:

                // The chosen state only applies when CanBeChosenState is set; otherwise the call
                // is ignored.
                if (CanBeChosenState)
                {
                    //然后对关联组件进行操作
                    //展示相关UI元素
                    if (ImageOnChosen) { ImageOnChosen.gameObject.SetActive(toggle); }
                    if (RelTextOnChoose) { RelTextOnChoose.gameObject.SetActive(toggle); }

                    //切换状态
                    IfHasBeenChosen = toggle;
                }

                break;
        }
    }

    //-------------------------

    protected override void Update()
    {
        base.Update();
    }

    //---信息框相关-------

    //对应的展示UI信息框

    /// <summary>
    /// 展示本UI拥有的信息框
    /// </summary>
    public virtual void ShowRelativeInfoBox()
    {
        //展示信息框UI
        MyPureInfoBox.gameObject.SetActive(true);

        //确定信息框UI的位置
        MyPureInfoBox.GetComponent<RectTransform>().anchoredPosition = InfoBoxShowTrans.anchoredPosition;
    }

    /// <summary>
    /// 隐藏本UI拥有的信息框UI
    /// </summary>
    public virtual void HideRelativeInfoBox()
    {
        // Needs MyPureInfoBox assigned. ShowRelativeInfoBox also needs InfoBoxShowTrans.
        MyPureInfoBox.gameObject.SetActive(false);
    }

    //------------

    //-----各种单按钮UI类型为了判断生成文本前的条件
    /// <summary>
    /// 检查是否符合约束条件 每种单按钮UI都要重写这个来
    /// 不是所有单按钮UI都要验证 比如草药UI就没有重写此方法 没有前置条件限制
    /// </summary>
    /// <returns></returns>
    public virtual bool CheckIfPassClickCondition() { return true; }



    /// <summary>
    /// 切换交互许可 不让按钮进行按下等事件的交互 
    /// </summary>
    /// <param name="toggle"></param>
    public virtual void ToggleInteractPermit(bool toggle)
    {
        // Null before Awake or when no Button is attached. The whole call is then ignored,
        // including the listener gate.
        if (MyButtonComp == null) { return; }

        //切换本体Button的可交互状态
        MyButtonComp.interactable = toggle;

        //关闭事件触发
        if (MyEventListener)
        {
            // Both the Button and the listener gate are switched. Turning them off also clears
            // hover, so no highlight is left on.
            MyEventListener.ClickPermit = toggle;

            if (!toggle)
            {
                ChangeButtonActionState(1, false);
            }
        }
    }

    /// <summary>
    /// 点击事件触发开关
    /// </summary>
    /// <param name="toggle"></param>
    public virtual void ToggleClickPermission(bool toggle)
    {
        //关闭事件触发
        if (MyEventListener)
        {
            // Unlike ToggleInteractPermit, this leaves Button.interactable alone, so the handlers'
            // own interactable checks still pass.
            MyEventListener.ClickPermit = toggle;

            if (!toggle)
            {
                ChangeButtonActionState(1, false);
            }
        }
    }

    //-----------------

    /// <summary>
    /// 清除所有选择状态
    /// </summary>
    public virtual void ClearAllSelectState()
    {
        // Resets both hover and chosen, each subject to its own Can flag.
        ChangeButtonActionState(1, false);
        ChangeButtonActionState(2, false);
    }

    /// <summary>
    /// 改变按钮的图片 从文件夹中加载
    /// </summary>
    /// <param name="spritePath"></param>
    public virtual void ChangeButtonImageFromResource(string spritePath)
    {
        //从文件夹中加载图片
        Sprite TempSprite = Resources.Load<Sprite>(spritePath);

        //替换图片
        m_ButtonImage.sprite = TempSprite;
    }
}
