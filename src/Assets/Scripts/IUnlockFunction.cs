/// <summary>
/// 解锁面板的功能接口，由持有UnlockBox的管理器实现（科技升级、装备解锁等）
/// UnlockBox在长按、指针进出时回调到这里
/// </summary>
public interface IUnlockFunction
{
    /// <summary> 长按完成，解锁（升级）该项 </summary>
    void UnlockIt(UnlockBox box);
    /// <summary> 长按完成，回退（降级）该项 </summary>
    void LockIt(UnlockBox box);
    /// <summary> 指针进入，展示该项详情 </summary>
    void OnPEnter(UnlockBox box);
    /// <summary> 指针离开，关闭详情 </summary>
    void OnPExit(UnlockBox box);
    /// <summary> 更新解锁长按进度（0~1） </summary>
    void UpdateUnlockProcess(float fillamount);
    /// <summary> 更新回退长按进度（0~1） </summary>
    void UpdateLockProcess(float fillAmout);
}
