/*
 * Drives an orthographic camera rig that trails a follow target, leans toward the mouse, shakes,
 * zooms and darkens the scene with a curtain sprite. Each FixedUpdate, CameraFollow snaps
 * RootTrans onto FollowTarget and SmoothDamps this transform toward FollowMouseAnchor.
 * MoveWithMouse then rewrites the anchor's local offset from the cursor, so the camera chases the
 * offset set on the previous step. Following and anchor motion are gated by ban lists keyed by
 * GameObject: any caller can add itself, and each flag turns back on only when its list is empty.
 * Screen and world extents are cached once in Awake and reused by the follow and on-screen checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Thinksquirrel.CShake;
using Pixeye.Unity;

public class CameraController : MonoBehaviour
{
    #region MainCamera
    [Tooltip("Camera")] public Camera MainCam;
    [Tooltip("摄像机组根节点")] public Transform RootTrans;
    protected Transform m_FollowTarget;
    [HideInInspector]
    public Transform FollowTarget;
    Rigidbody TargetRigi;
    protected float ScreenW;
    protected float ScreenH;
    protected float m_HalfScreenW;
    protected float m_HalfScreenH;
    protected Vector3 ScreenCenternPos;
    /// <summary>
    /// World-unit size of the visible area, set in Awake from the orthographic size and the screen
    /// aspect ratio.
    /// </summary>
    protected float m_unitOfW;
    protected float m_unitOfH;
    /// <summary>
    /// Map_W and Map_H are the screen size scaled by MapRate, a smaller rectangle that the cursor
    /// position is projected into; Map_X and Map_Y hold the cursor's projected point within it.
    /// </summary>
    protected float Map_W;
    protected float Map_H;
    protected float Map_X;
    protected float Map_Y;
    /// <summary>
    /// Offsets that centre the MapRate rectangle on the screen: at 1920x1080, m_deltaW = 960 - 288
    /// = 672 and m_deltaH = 540 - 162 = 378.
    /// </summary>
    protected float m_deltaW;
    protected float m_deltaH;
    protected Vector3 MapPScreenPos;
    [Tooltip("跟随鼠标的锚点")] public Transform FollowMouseAnchor;
    [HideInInspector]
    public DungeonRoom CurRelativeRoom;
    #endregion

    #region SingleRoomCamFollow
    protected float PerRoomCellW;
    protected float PerRoomCellH;
    [Tooltip("CameraShake")] public CameraShake CamShake;

    /// <summary>
    /// Base orthographic half-height in world units; RecoverOrthoCamSize and StartZoomin return the
    /// camera to it.
    /// </summary>
    float m_OriCamSize = 8.4375f;

    [Tooltip("")] public bool UseFixedResolution;
    #endregion

    #region Shake
    /// <summary> Is Shaking? </summary>
    protected bool IsShaking;

    /// <summary> Tweener for position tweening </summary>
    protected Tweener FixLocPosTw;

    /// <summary> Shake Range </summary>
    float shakeRange;

    /// <summary> amount of Shake </summary>
    float shakeRate;

    /// <summary> direction of the shake </summary>
    Vector3 m_shakeDirection;
    Coroutine m_workingShake;
    #endregion

    #region 场景效果相关
    [Foldout("场景效果相关",true)]
    [Tooltip("环境黑幕")] public SpriteRenderer EnvironmentCurtain;

    [Tooltip("")] public Color EnviCurtainColor_GeneralCover;

    [Tooltip("")] public Color EnviCurtainColor_PlayerDeath;
    #endregion

    #region 玩家跟随逻辑
    /// <summary>
    /// Each object that switched following off; a source added twice must switch it back on twice,
    /// since each enable removes only one entry.
    /// </summary>
    public List<GameObject> BanCamFollowGoList = new List<GameObject>() { };

    /// <summary>
    ///  镜头是否可以跟随玩家
    /// </summary>
    public bool CanFollowPlayer = true;

    /// <summary>
    /// 可以通过操作限制摄像机的Anchor运动
    /// </summary>
    [HideInInspector]
    public List<GameObject> BanAnchorMoveGoList = new List<GameObject>() { };
    /// <summary>
    /// 摄像机的Anchor是否允许运动
    /// </summary>
    [HideInInspector]
    public bool CanAnchorMove = true;

    /// <summary>
    /// 镜头跟随的平滑度
    /// </summary>
    public float RootFollowTime = 0.3f;

    /// <summary>
    /// Ref in SmoothDamp to calculate position of impact point
    /// </summary>
    Vector3 velocity = Vector3.zero;

    /// <summary>
    /// 跟随鼠标的摇摆偏移度
    /// </summary>
    protected float MapRate = 0.3f;

    /// <summary>
    /// 摄像机可以看向玩家
    /// </summary>
    public bool CanLookAtPlayer = true;
    #endregion

    #region Curtain Effect
    [Foldout("场景效果相关", false)]
    [Tooltip("")] public int EnviCurtainTopRenderSort = 600;

    #endregion

    #region Zoom out
    /// <summary>
    /// Orthographic size change per second used by the zoom coroutines.
    /// </summary>
    private float m_zoomSpd = 8f;

    #endregion

    private void Awake()
    {
        // Starts with the curtain hidden and set to the general cover colour.
        CloseEnviCurtain();
        ScreenW = Screen.width;
        ScreenH = Screen.height;
        m_HalfScreenW = ScreenW * 0.5f;
        m_HalfScreenH = ScreenH * 0.5f;
        ScreenCenternPos = new Vector3(m_HalfScreenW, m_HalfScreenH, 0);

        // At 1920x1080 with MapRate 0.3, the rectangle is 576 by 324 pixels.
        Map_W = ScreenW * MapRate;
        Map_H = ScreenH * MapRate;
        m_deltaW = m_HalfScreenW - 0.5f * Map_W;
        m_deltaH = m_HalfScreenH - 0.5f * Map_H;

        //两个分辨率参数
        m_unitOfH = MainCam.orthographicSize * 2;
        // m_unitOfH is the visible world height (twice the orthographic half-height) and this is
        // the matching width; with size 8.4375 at 16:9 that is 16.875 by 30 units.
        m_unitOfW = (ScreenW / ScreenH) * m_unitOfH;
    }



    /// <summary>
    /// 切换场景时要执行的摄像机初始化
    /// </summary>
    public void InitCamera() {
        CloseEnviCurtain();

    }

    public void OnEnterRoom(DungeonRoom room) {

        CurRelativeRoom = room;
    }

    public void OnExitRoom(DungeonRoom room) {
        // Clears the room whichever room is passed.
        CurRelativeRoom = null;
    }

    void FixedUpdate() {
        // CameraFollow runs before MoveWithMouse, so the camera eases toward the anchor offset
        // written on the previous fixed step.
        CameraFollow();
        MoveWithMouse();
    }

    void Update() {

    }

    void LateUpdate() {
    }

    /// <summary>
    /// 指定摄像机跟随的目标
    /// </summary>
    /// <param name="target"></param>
    public void AssignFollowTarget(Transform target) {
        FollowTarget = target;
        // Places the rig root on the target at once and drops any cursor offset; the camera itself
        // still eases there through SmoothDamp on later follow steps.
        RootTrans.position = FollowTarget.position;
        FollowMouseAnchor.localPosition = Vector3.zero;
    }

    #region 镜头震动相关

    /// <summary>
    /// Tween Shake additive
    /// </summary>
    public void TweenShake(float shakeTime, Vector3 shakeVec, float range, int rate) {
        // A new request is ignored while a shake is running, not queued.
        if (IsShaking) {
            return;
        }
        IsShaking = true;
        if (FixLocPosTw != null) {
            // Pauses the return tween from a previous shake so it does not move the same transform
            // during the new shake.
            FixLocPosTw.Pause();
        }
        Vector3 realShakeVec = shakeVec * range;
        // Vibrato is kept within 10..180; e.g. 5 becomes 10 and 200 becomes 180.
        if (rate < 10) {
            rate = 10;
        }
        else if (rate>180) {
            rate = 180;
        }
        // Shakes this transform's position with randomness 90, no snapping and fade-out; on
        // completion the flag clears and the camera tweens back to RootTrans's position over 0.3
        // s, a tween kept in FixLocPosTw.
        transform.DOShakePosition(shakeTime, realShakeVec, rate,90,false,true).
            OnComplete(()=> { IsShaking = false;
                             FixLocPosTw=transform.DOMove(RootTrans.position, 0.3f);
                             return; });
    }

    /// <summary>
    /// Does nothing without a CameraShake or when speed, distance or count is zero; otherwise
    /// cancels any running shake and starts a new one with decay 0.1.
    /// </summary>
    public void DoCameraShake(Vector3 RangeVec, float speed, float distance, int number) {
        if (CamShake == null) {
            return;
        }
        if (speed == 0f || distance == 0f || number==0 ) {
            return;
        }
        CamShake.CancelShake();
        CamShake.shakeAmount = RangeVec;
        CamShake.speed = speed;
        CamShake.distance = distance;
        CamShake.numberOfShakes = number;
        CamShake.decay = 0.1f; //默认
        CamShake.Shake();
    }
    public void DoCameraShake(Vector3 RangeVec, float speed, float distance, int number, Vector3 sourcePos) {
        DoCameraShake(RangeVec, speed, distance, number, sourcePos, 0.5f);
    }
    public void DoCameraShake(Vector3 RangeVec, float speed, float distance, int number, Vector3 sourcePos, float distanceDecay) {
        if (CamShake == null) {
            return;
        }
        if (speed == 0f || distance == 0f || number == 0) {
            return;
        }
        // Scales distance down with the 2D distance from sourcePos to the camera: at 4 units with
        // distanceDecay 0.5 the rate is 1 / (4 * 0.5 + 1) = 1/3, so distance 3 becomes 1.
        float distanceDecayRate = 1 / (Vector2.Distance(sourcePos, transform.position) * distanceDecay + 1f);
        // Forwards to the decay overload, which does not cancel a running shake first and also
        // rejects a zero decay.
        DoCameraShake(RangeVec, speed, distance* distanceDecayRate, number, 0.1f); //默认decay
    }

    /// <summary>
    /// Like the four-argument form but with a caller-chosen decay and without cancelling a shake
    /// already in progress.
    /// </summary>
    public void DoCameraShake(Vector3 RangeVec, float speed, float distance, int number, float decay) {
        if (CamShake == null) {
            return;
        }
        if (speed == 0f || distance == 0f || number == 0 || decay == 0f) {
            return;
        }
        CamShake.shakeAmount = RangeVec;
        CamShake.speed = speed;
        CamShake.distance = distance;
        CamShake.numberOfShakes = number;
        CamShake.decay = decay;
        CamShake.Shake();
    }
    public void DoCameraShake(Vector3 RangeVec, float speed, float distance, int number, float decay, Vector3 sourcePos) {
        DoCameraShake(RangeVec, speed, distance, number, decay, sourcePos, 0.5f);
    }
    /// <summary>
    /// Same distance falloff as the overload without decay, then forwards the caller's decay.
    /// </summary>
    public void DoCameraShake(Vector3 RangeVec, float speed, float distance, int number, float decay, Vector3 sourcePos, float distanceDecay) {
        if (CamShake == null) {
            return;
        }
        if (speed == 0f || distance == 0f || number == 0) {
            return;
        }
        float distanceDecayRate = 1 / (Vector2.Distance(sourcePos, transform.position) * distanceDecay + 1f);
        DoCameraShake(RangeVec, speed, distance * distanceDecayRate, number, decay);
    }

    public void CancleShake() {
        CamShake.CancelShake();
    }
    #endregion

    #region 镜头跟随
    /// <summary>
    /// Skips while following is banned, there is no target, or the game is initialising or
    /// generating.
    /// </summary>
    public void CameraFollow() {
        if (!CanFollowPlayer) {
            return;
        }
        if (!FollowTarget) {
            return;
        }
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Initialization ||
            MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Generating) {
            return;
        }
        //实时更新角色父物体的位置
        RootTrans.position = FollowTarget.position;
        // SmoothDamp eases toward the anchor's world position over about RootFollowTime seconds
        // and keeps its speed across calls in velocity, so motion continues smoothly from step to
        // step.
        transform.position = Vector3.SmoothDamp(transform.position, FollowMouseAnchor.position, ref velocity, RootFollowTime);
    }

    /// <summary>
    /// 根据鼠标位置投放Anchor点
    /// </summary>
    protected void MoveWithMouse() {
        // The anchor stays put when following or anchor motion is banned, during initialisation or
        // generation, or while any UI module is open.
        if (!CanFollowPlayer || !CanAnchorMove) {
            return;
        }
        if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Initialization ||
            MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Generating) {
            return;
        }

        // 如果界面处于打开情况，摄像机锚点则不发生运动
        if (UIManager.UIMInstance.CurUITotalModule != UIManager.TotalModuleOfUI.Null) {
            return;
        }

        // Cursor position as a fraction of the screen, kept within 0.02..0.98 so the offset never
        // reaches its full edge value.
        float deltaX = Input.mousePosition.x / ScreenW;
        float deltaY = Input.mousePosition.y / ScreenH;
        //把鼠标拉出屏幕
        if (deltaX > 0.98f) deltaX = 0.98f;
        if (deltaX < 0.02f) deltaX = 0.02f;
        if (deltaY > 0.98f) deltaY = 0.98f;
        if (deltaY < 0.02f) deltaY = 0.02f;
        //把鼠标的投影位置相对于屏幕的比例关系带到游戏视角的小地图里
        Map_X = Map_W * deltaX; //鼠标投影在小地图上的坐标x
        Map_Y = Map_H * deltaY; //鼠标投影在小地图上的坐标y

        //将小地图中的鼠标位置 转为 视野中的鼠标位置偏离中心的方向和距离
        MapPScreenPos = new Vector3(Map_X + m_deltaW, Map_Y + m_deltaH, 0); //屏幕的偏移点按比例快进到小地图中的偏移
        Vector3 v2_DeltaScreenPos = (MapPScreenPos - ScreenCenternPos).normalized;
        //算出小地图中的鼠标位置偏移中心的距离占四个象限最大距离的比，然后要把这个比转到世界视野中的距离上
        float deltaMapX = (MapPScreenPos.x - ScreenCenternPos.x) / (Map_W / 2); //小地图投影距离中心X/小地图总宽度
        float deltaMapY = (MapPScreenPos.y - ScreenCenternPos.y) / (Map_H / 2);
        // Scales that fraction by half the visible width and by MapRate: 0.96 * 15 * 0.3 = 4.32
        // world units right of the root for a 30-unit-wide view.
        float transform_X = (deltaMapX) * (m_unitOfW / 2) * MapRate;
        float transform_Y = (deltaMapY) * (m_unitOfH / 2) * MapRate;
        Vector3 target_FollowPos;
        target_FollowPos = new Vector3(transform_X, transform_Y, 0f);

        // Only the local offset is written; CameraFollow turns it into camera motion on the next
        // step.
        FollowMouseAnchor.localPosition = target_FollowPos;
    }
    /// <summary>
    /// Snaps a world value to steps of 1/160 unit: 1.2345 becomes 197.52, rounds to 198, and
    /// returns 1.2375.
    /// </summary>
    public float RoundToNearestPixel(float unityUnits) {
        float valueInPixels = unityUnits * 160;
        valueInPixels = Mathf.Round(valueInPixels);
        float roundedUnityUnits = valueInPixels / 160;
        return roundedUnityUnits;
    }
    /// <summary>
    /// Moves the camera straight onto the player's pixel-rounded x and y, keeping z, only while the
    /// game is ongoing, following is allowed and no UI module is open.
    /// </summary>
    private void TestFollow() {
        if (!CanFollowPlayer) {
            return;
        }
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) {
            return;
        }
        if (UIManager.UIMInstance.CurUITotalModule != UIManager.TotalModuleOfUI.Null) {
            return;
        }
        float X = RoundToNearestPixel(MetalMindGameManager.GMInstance.PlayerObj.transform.position.x);
        float Y = RoundToNearestPixel(MetalMindGameManager.GMInstance.PlayerObj.transform.position.y);

        transform.position = new Vector3(X, Y,
            transform.position.z);
    }
    /// <summary>
    /// Adds the source on disable and removes one of its entries on enable, then recomputes
    /// CanFollowPlayer, which is true only when no source remains.
    /// </summary>
    public void ToggleCamFollow(bool targetToggle, GameObject sourceObj) {
        if (targetToggle == false) {
            BanCamFollowGoList.Add(sourceObj);
        }
        else {
            if (BanCamFollowGoList.Contains(sourceObj)) {
                BanCamFollowGoList.Remove(sourceObj);
            }
        }
        CanFollowPlayer = CheckIfCanFollow();
    }
    public bool CheckIfCanFollow() {
        if (BanCamFollowGoList.Count == 0) {
            return true;
        }
        else {
            return false;
        }
    }
    /// <summary>
    /// Clears every ban at once, whoever added it.
    /// </summary>
    public void RecoverFollowPermission() {   
        BanCamFollowGoList.Clear();
        CanFollowPlayer = true;
    }

    /// <summary>
    /// Same ban-list rule as ToggleCamFollow, applied to anchor motion.
    /// </summary>
    public void ToggleAnchorMove(bool toggle, GameObject sourceObj) {
        if (toggle == false) {
            BanAnchorMoveGoList.Add(sourceObj);
        }
        else {
            if (BanAnchorMoveGoList.Contains(sourceObj)) {
                BanAnchorMoveGoList.Remove(sourceObj);
            }
        }
        if (BanAnchorMoveGoList.Count > 0) {
            CanAnchorMove = false;
        }
        else {
            CanAnchorMove = true;
        }
    }
    public void RecoverAnchorMovePermission() {
        BanAnchorMoveGoList.Clear();
        CanAnchorMove = true;
    }
    /// <summary>
    /// 延长移动Anchor后，重置Anchor的位置
    /// </summary>
    /// <param name="time"></param>
    public void RePlaceAnchor(float time) {
        // Bans anchor motion under this object while the anchor tweens back to the root, then
        // lifts that one entry; bans from other sources still hold.
        ToggleAnchorMove(false, this.gameObject);
        FollowMouseAnchor.DOLocalMove(Vector3.zero, time).OnComplete(() =>
        { ToggleAnchorMove(true, this.gameObject); return; });
    }
    /// <summary>
    /// 将镜头直接设置至指定位置（一般跃迁设置）
    /// </summary>
    /// <param name="targetPos"></param>
    public void ResetCamPos(Vector3 targetPos) {
        // Jumps camera and root to the target's x and y at once, each keeping its own z, and
        // zeroes the anchor so the follow goal matches the new spot.
        transform.position = new Vector3(targetPos.x, targetPos.y, transform.position.z);
        RootTrans.position = new Vector3(targetPos.x, targetPos.y, RootTrans.position.z);
        FollowMouseAnchor.localPosition = Vector3.zero;
    }

    /// <summary>
    /// 镜头移动到指定位置，并且要关闭跟随，然后再回来
    /// </summary>
    /// <param name="targetPos"></param>
    public void MoveToAssignedPos(Vector3 targetPos, float time) {
        // Durations below 0.5 s are raised to 0.5 s.
        if (time < 0.5f) {
            time = 0.5f;
        }
        // Following is banned under this object so CameraFollow does not pull the camera back
        // during the tween; the ban is lifted on completion.
        ToggleCamFollow(false, this.gameObject);
        FollowMouseAnchor.localPosition = Vector3.zero;
        // Tweens MainCam's transform, taking z from this transform.
        MainCam.transform.DOMove(new Vector3(targetPos.x, targetPos.y, transform.position.z), time).OnComplete(
            () => {
                ToggleCamFollow(true, this.gameObject);
                 return; });
    }

    /// <summary>
    /// 镜头移动到玩家处，并且要关闭跟随，然后再回来
    /// </summary>
    public void ReturnToPlayerPos(float time) {
        // With no player object there is no move and no ban change.
        if (MetalMindGameManager.GMInstance.PlayerObj==null) {
            return;
        }
        if (time < 0.5f) {
            time = 0.5f;
        }
        ToggleCamFollow(false, this.gameObject);
        // The player's position is read once here, so movement during the tween is not tracked
        // until following resumes.
        Vector3 playerPos = new Vector3(MetalMindGameManager.GMInstance.PlayerObj.transform.position.x,
            MetalMindGameManager.GMInstance.PlayerObj.transform.position.y, transform.position.z);
        MainCam.transform.DOMove(playerPos,  time).OnComplete(
            () => {
                ToggleCamFollow(true, this.gameObject);
                return;
            });
    }

    public void DealOnPlayerDeath() {
        // Together with the entry RePlaceAnchor adds, this object holds two entries while
        // RePlaceAnchor's completion removes one, so anchor motion stays off until
        // ToggleAnchorMove(true, this) runs again or RecoverAnchorMovePermission clears the list.
        ToggleAnchorMove(false, this.gameObject);
        RePlaceAnchor(0.3f);
    }
    public void ChangeOrthoCamSize(float size) {
        MainCam.orthographicSize = size;
    }

    public void RecoverOrthoCamSize() {
        MainCam.orthographicSize = m_OriCamSize;
    }

    /// <summary>
    /// 检测某个点是否在摄像机的视野内
    /// </summary>
    /// <param name="worldPos"></param>
    public bool CheckWorldPosIfInCamera(Vector3 worldPos) {
        // Measures the point's screen offset from centre in half-screen units and accepts up to
        // 1.1 on each axis, a 10% margin past the edges; screen x 2000 at width 1920 gives 1040 /
        // 960 = 1.083, inside.
        Vector3 screenPos = MainCam.WorldToScreenPoint(worldPos);
        screenPos -= ScreenCenternPos;
        float realDeltaX = Mathf.Abs(screenPos.x / m_HalfScreenW);
        float realDeltaY = Mathf.Abs(screenPos.y / m_HalfScreenH);
        if (realDeltaX < 1.1f && realDeltaY < 1.1f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Working values for GetPosFromEnemyToward, kept as fields between calls.
    /// </summary>
    float lineK;
    float deltaW_ETipPos;
    float deltaH_ETipPos;
    Vector3 EnemyTipScreenPos;

    /// <summary>
    /// 输入 世界坐标 输出 画面上的坐标
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPosFromEnemyToward(Vector3 enemyWorldPos) {
        // Returns where the line from screen centre toward the enemy meets the screen border, as
        // an offset from centre.
        Vector3 screenPos = MainCam.WorldToScreenPoint(enemyWorldPos);
        screenPos -= ScreenCenternPos;

        // Slope of that line; it fixes where along the border the crossing lies.
        lineK = screenPos.y / screenPos.x;
        if (UseFixedResolution == false) {
            // Beyond the top or bottom edge the tip is pinned to that edge and x follows the
            // slope: at 1920x1080, offset (1200, 800) has slope 2/3, giving y 540 and x 540 /
            // (2/3) = 810.
            if (screenPos.y >= m_HalfScreenH) {
                deltaH_ETipPos = m_HalfScreenH;
                deltaW_ETipPos = deltaH_ETipPos / lineK;
            }
            else if (screenPos.y <= -m_HalfScreenH) {
                deltaH_ETipPos = -m_HalfScreenH;
                deltaW_ETipPos = deltaH_ETipPos / lineK;
            }
            else {
                // Otherwise, past the left or right edge, x is pinned and y follows the slope.
                if (screenPos.x >= m_HalfScreenW) {
                    deltaW_ETipPos = m_HalfScreenW;
                    deltaH_ETipPos = deltaW_ETipPos * lineK;
                }
                if (screenPos.x <= -m_HalfScreenW) {
                    deltaW_ETipPos = -m_HalfScreenW;
                    deltaH_ETipPos = deltaW_ETipPos * lineK;
                }
            }
            // Final clamp keeps both values within the half-screen bounds, e.g. when a crossing
            // through the top edge lands past a side.
            if (deltaW_ETipPos > m_HalfScreenW) {
                deltaW_ETipPos = m_HalfScreenW;
            }
            if (deltaW_ETipPos < -m_HalfScreenW) {
                deltaW_ETipPos = -m_HalfScreenW;
            }
            if (deltaH_ETipPos > m_HalfScreenH) {
                deltaH_ETipPos = m_HalfScreenH;
            }
            if (deltaH_ETipPos < -m_HalfScreenH) {
                deltaH_ETipPos = -m_HalfScreenH;
            }
        }
        else {
            // Same tests against the real screen, but the output is placed on a 1920x1080
            // reference frame with half-sizes 960 and 540.
            if (screenPos.y >= m_HalfScreenH) {
                deltaH_ETipPos = 1080 / 2f;
                deltaW_ETipPos = deltaH_ETipPos / lineK;
            }
            else if (screenPos.y <= -m_HalfScreenH) {
                deltaH_ETipPos = -1080 / 2f;
                deltaW_ETipPos = deltaH_ETipPos / lineK;
            }
            else {
                if (screenPos.x >= m_HalfScreenW) {
                    deltaW_ETipPos = 1920 / 2f;
                    deltaH_ETipPos = deltaW_ETipPos * lineK;
                }
                if (screenPos.x <= -m_HalfScreenW) {
                    deltaW_ETipPos = -1920 / 2f;
                    deltaH_ETipPos = deltaW_ETipPos * lineK;
                }
            }
            if (deltaW_ETipPos > 1920 / 2f) {
                deltaW_ETipPos = 1920 / 2f;
            }
            else if (deltaW_ETipPos < -1920 / 2f) {
                deltaW_ETipPos = -1920 / 2f;
            }
            if (deltaH_ETipPos > 1080 / 2f) {
                deltaH_ETipPos = 1080 / 2f;
            }
            else if (deltaH_ETipPos < -1080 / 2f) {
                deltaH_ETipPos = -1080 / 2f;
            }
        }
        EnemyTipScreenPos = new Vector3(deltaW_ETipPos, deltaH_ETipPos, 0);
        return EnemyTipScreenPos;
    }

    #endregion

    #region 镜头拉伸

    /// <summary>
    /// Grows the main camera's orthographic size by m_zoomSpd per second, about 1.2 s from 8.4375
    /// to 18.31, then sets it exactly so it ends on the limit; each change is applied after a frame
    /// yield.
    /// </summary>
    IEnumerator StartZoomout() {
        while (Camera.main.orthographicSize < 18.31f) {
            yield return null;
            Camera.main.orthographicSize += m_zoomSpd * Time.deltaTime;
        }
        Camera.main.orthographicSize = 18.31f;
    }
    /// <summary>
    /// Shrinks back to m_OriCamSize the same way.
    /// </summary>
    IEnumerator StartZoomin() {
        while (Camera.main.orthographicSize > m_OriCamSize) {
            yield return null;
            Camera.main.orthographicSize -= m_zoomSpd * Time.deltaTime;
        }
        Camera.main.orthographicSize = m_OriCamSize;
    }
    #endregion

    #region 场景效果相关

    public void OpenEnviCurtainWithColor(Color theColor) {
         // Raises the curtain to EnviCurtainTopRenderSort so it draws over sprites with a lower
         // sorting order.
         EnvironmentCurtain.sortingOrder = EnviCurtainTopRenderSort;
        EnvironmentCurtain.gameObject.SetActive(true);
        EnvironmentCurtain.color = theColor;
    }

    /// <summary>
    /// Tweener for EnvironmentCurtain
    /// </summary>
    protected Tweener BlackCurtainTw;
    public void OpenEnviCurtainWithFadeBlack(float fadeTime) {
        // Kills any running curtain tween so two fades don't drive the alpha at once.
        if (BlackCurtainTw!=null) {
            BlackCurtainTw.Kill();
        }
        EnvironmentCurtain.sortingOrder = EnviCurtainTopRenderSort;
        EnvironmentCurtain.gameObject.SetActive(true);
        // Starts from transparent black and fades alpha to fully opaque over fadeTime.
        EnvironmentCurtain.color = new Color(0f, 0f, 0f, 0f);
        BlackCurtainTw=EnvironmentCurtain.DOFade(1f, fadeTime);
    }

    public void OpenEnviCurtainAsPlayerPreDeath() {
        if (BlackCurtainTw != null) {
            BlackCurtainTw.Kill();
        }
        EnvironmentCurtain.sortingOrder = EnviCurtainTopRenderSort;
        EnvironmentCurtain.gameObject.SetActive(true);
        EnvironmentCurtain.color = new Color(0f, 0f, 0f, 0f);
        // Fades to 44% opacity over 0.6 s, a partial darkening.
        BlackCurtainTw = EnvironmentCurtain.DOFade(0.44f, 0.6f);
    }

    public void OpenEnviCurtainAsPlayerDeath() {
        OpenEnviCurtainWithColor(EnviCurtainColor_PlayerDeath);
    }

    public void CloseEnviCurtain() {
        EnvironmentCurtain.gameObject.SetActive( false );
        // Resetting the colour here means the next plain activation starts from the general cover
        // colour.
        EnvironmentCurtain.color = EnviCurtainColor_GeneralCover;
    }
    public void CloseEnviCurtainWithFadeBlack(float fadeTime) {

        // Fades the current colour's alpha to 0, then hides the object; this tween is not stored
        // in BlackCurtainTw.
        EnvironmentCurtain.DOFade(0f, fadeTime).OnComplete(()=> {
            EnvironmentCurtain.gameObject.SetActive(false);
            return;
        });
    }
    #endregion





}
