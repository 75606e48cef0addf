using UnityEngine;

/// <summary>
/// 设置菜单中各个子页面（游戏、画面、声音）的基类
/// </summary>
public abstract class BasicSettingPage : MonoBehaviour
{
    /// <summary>
    /// 所属的设置菜单，由SettingMenu在Start时赋值
    /// </summary>
    [HideInInspector]
    public SettingMenu TotalSettingMenu;

    /// <summary>
    /// 本页面是否有尚未确认的改动
    /// </summary>
    protected bool m_HaveAnyChange;

    /// <summary>
    /// 按读取到的设定存档更新页面，没有存档项的页面保持原样
    /// </summary>
    /// <param name="data"></param>
    public virtual void UpdateSettingByFile(MMArchiveData.GameSettingData data)
    {
        m_HaveAnyChange = false;
    }

    /// <summary> 使用默认值 </summary>
    public abstract void UseDefValue();

    /// <summary> 确认改动 </summary>
    public abstract void ConfirmChange();

    /// <summary> 放弃改动 </summary>
    public abstract void GiveUpChange();

    /// <summary>
    /// 能否直接离开本页面，有未确认的改动时先弹出确认框
    /// </summary>
    /// <param name="isExitCheck">是离开设置菜单（true）还是跳转到其他子页面（false）</param>
    public abstract bool CheckCanDireQuit(bool isExitCheck);
}
