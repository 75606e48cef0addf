/// <summary>
/// 教程靶场中的靶子敌人，被击毁时通知靶场房检查是否已清空所有靶子
/// </summary>
public class TutorialTargetEnemy : Enemy
{
    /// <summary>
    /// Runs the base dying logic first, then reports this target to the tutorial's range room.
    /// </summary>
    public override void EnterDyingInLogic()
    {
        base.EnterDyingInLogic();

        TutorialManager.TutorialMngIns.MyRangeRoom.CheckIfCleanAllEnemy(this);
    }
}
