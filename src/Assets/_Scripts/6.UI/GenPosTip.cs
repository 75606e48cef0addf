/*
 * Keeps a tip pointing toward a tracked GameObject relative to the main camera. After
 * InitGenPosTip sets the target and the camera controller, Update repositions and rotates the tip
 * every frame while the target exists.
 */
using UnityEngine;
using DG.Tweening; 

/// <summary>
/// 敌人位置的提示
/// </summary>
public class GenPosTip : BasicBattleInfoUI
{
    //被提示的对象
    [HideInInspector]
    public GameObject RelObj;

    protected CameraController MainCamCtrl;//镜头
    [Tooltip("图标偏移量")]
    public float OffsetValue = 10f; //图标偏移量

    public virtual void InitGenPosTip(GameObject sourceObj)
    {
        MainCamCtrl = MyMng.MainCamCtrl;
        RelObj = sourceObj;
    }

    protected override void Update()
    {
        base.Update();
        if (RelObj)//目标一般会时常变动，因此依然采用Update实时更新
        {
            UpdateSelfPosition();
        }
    }
    /// <summary>
    /// 描述随时更新针对当前镜头的提示点位置
    /// </summary>
    protected virtual void UpdateSelfPosition()
    {
        // The tip sits at the camera-relative vector, pulled back toward the origin by
        // OffsetValue. A vector of (100, 0) with OffsetValue 10 places it at (90, 0).
        var val= MainCamCtrl.GetPosFromEnemyToward(RelObj.transform.position);
        var posOffsetValue = val.normalized;
        transform.localPosition = val - posOffsetValue * OffsetValue;
        float vecAngle = Vector3.Angle(posOffsetValue, Vector3.up);  //向量之间的夹角
        // The cross product's z equals the direction's x, so directions to the right of up get a
        // negative angle. A rightward direction gives -90, which turns local up onto it.
        if (Vector3.Cross(posOffsetValue, Vector3.up).z > 0)  //如果顺时针为正
        {
            vecAngle *= -1;
        }
        if (RotateParent)
        {
            RotateParent.localRotation = Quaternion.Euler(new Vector3(0, 0, vecAngle));
            // The rotated part sits RotatePartDis out along that same direction.
            RotateParent.localPosition = Quaternion.Euler(new Vector3(0, 0, vecAngle)) * Vector3.up * RotatePartDis;
        }
        else
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, vecAngle));
        }
    }


    /// <summary>
    /// 需要旋转以指向指定位置的节点
    /// </summary>
    [Tooltip("需要旋转以指向指定位置的节点")]
    public Transform RotateParent;
    
    [Tooltip("")]
    public float RotatePartDis;
}
