using UnityEngine;

/// <summary>
/// 战斗中信息类UI（伤害文本、血条、位置提示等）的基类，由BattleInfoShowMng生成并初始化
/// </summary>
public class BasicBattleInfoUI : BasicUI
{
    /// <summary>
    /// 管理本UI的战斗信息管理器
    /// </summary>
    protected BattleInfoShowMng MyMng;

    /// <summary>
    /// 生成后初始化：取得管理器，并按给定倍数缩放
    /// </summary>
    /// <param name="scale"></param>
    public virtual void InitBattleInfoUI(float scale)
    {
        MyMng = BattleInfoShowMng.BIMInstance;
        transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// 将UI放到世界坐标点在父节点下对应的位置上，需在Update里持续执行以跟随
    /// </summary>
    /// <param name="worldTrans"></param>
    protected void FollowAWorldPos(Transform worldTrans)
    {
        transform.localPosition = MyMng.ConvertWPosToUIScreenLPos(transform.parent, worldTrans.position);
    }
}
