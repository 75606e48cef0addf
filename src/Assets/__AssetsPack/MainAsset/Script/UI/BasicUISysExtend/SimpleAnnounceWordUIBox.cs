/*
 * Shows one short announcement line from the pool, ties it to the board manager and removes itself
 * after its lifetime. InitAnnBox must run first after each spawn. It fetches the manager, sets the
 * text and the background colour by type, clamps the lifetime and computes the float step, then
 * starts the despawn countdown. The manager calls FloatToUpperPos to move older boxes up.
 * DespawnAnnBox stops the countdown and the tween, clears the text and returns the object to the
 * pool, and OnDespawned then tells the manager to drop the box from its list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;

/// <summary>
/// 单条简要公告UI 用于屏幕顶部的单句话语提示
/// </summary>
public class SimpleAnnounceWordUIBox : BasicUI
{
    /// <summary>
    /// Null until InitAnnBox runs. FloatToUpperPos reads it without a check, so it must not be
    /// called earlier.
    /// </summary>
    protected AnnouncementBoardMng MyMng;

    /// <summary>
    /// 这个属性供公告栏模块赋值的 也要供公告栏消除的时候 判断是否要移除集合 所以设定成public
    /// </summary>
    [HideInInspector]
    public AnnouncementBoardMng.TypeOfSimpleAnnBox SimpleAnnBoxType;

    [Tooltip("")]
    public Text ContentText;
    [Tooltip("")]
    public Image BackImage;

    /// <summary>
    /// 当前UI的存活时间
    /// </summary>
    [HideInInspector]
    public float MyLifeTime;

    //时间计算协程
    protected Coroutine DespawnCoro;

    //向上浮动的距离
    protected float FloatingDistance;
    //浮动变化时间
    protected float FloatingTime = 0.5f;
    //浮动本体Tw
    protected Tweener FloatingTw;

    //最初的位置
    protected Vector3 OriRootPos;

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

        //如果本地管理器存在 那么就告诉本地 这个UI消失了
        if(MyMng)
        {
            // Keeps the manager's CurAnnBoxList from holding boxes that are back in the pool.
            MyMng.OnAnAnnBoxDespawned(this);
        }
    }



    /// <summary>
    /// 初始化本条公告语UI
    /// </summary>
    /// <param name="content"></param>
    /// <param name="type"></param>
    /// <param name="lifeTime"></param>
    public virtual void InitAnnBox(string content,AnnouncementBoardMng.TypeOfSimpleAnnBox type , float lifeTime , float floatDis , float floatTime)
    {
        // The manager is fetched again on every initialisation, so a reused pooled box always
        // binds to the current UIManager's board.
        MyMng = UIManager.UIMInstance.AnnBoardMng;

        //1> 初始化UI内的东西
        ContentText.text = content;
        SimpleAnnBoxType = type;

        // A type outside these three cases keeps whatever colour the image already had.
        switch (SimpleAnnBoxType)
        {
            case AnnouncementBoardMng.TypeOfSimpleAnnBox.Normal:

                BackImage.color = MyMng.NormalAnnBoxColor;

                break;
            case AnnouncementBoardMng.TypeOfSimpleAnnBox.Warning:

                BackImage.color = MyMng.WarningAnnBoxColor;

                break;
            case AnnouncementBoardMng.TypeOfSimpleAnnBox.Benefit:

                BackImage.color = MyMng.BenefitAnnBoxColor;

                break;
        }

        //如果小于1秒 那么就是1
        if(lifeTime<1.0f) { lifeTime = 1.0f; }
        // Example: a lifetime of 0.5 becomes 1 second, while 3 stays 3.
        MyLifeTime = lifeTime;

        // One float step is the box height plus the extra gap. A 40-unit-tall box with a gap of 10
        // moves 50 units per slot.
        FloatingDistance = transform.GetComponent<RectTransform>().sizeDelta.y + floatDis;
        FloatingTime = floatTime;

        OriRootPos = MyMng.SimpleAnnBoxParent.position;

        //2> 倒计时 倒计时结束 就自动执行删除对象方法
        DespawnCoro = StartCoroutine(DelayThenDespawn());
    }

    /// <summary>
    /// 倒计时然后注销本条UI
    /// </summary>
    /// <returns></returns>
    protected IEnumerator DelayThenDespawn()
    {
        // Waits the clamped lifetime. DespawnAnnBox stops this coroutine if the box is removed
        // earlier.
        yield return new WaitForSeconds(MyLifeTime);

        //然后消失
        DespawnAnnBox();
    }

    /// <summary>
    /// 向上浮动到特定的距离 每浮动一个 则抹消一个UI
    /// </summary>
    /// <param name="negSortIndex">倒数的排序位置 按此倍数向上浮动</param>
    public void FloatToUpperPos(int negSortIndex)
    {
        // Killing any running tween first lets a new target replace a move that is still in
        // progress.
        if (FloatingTw != null) { FloatingTw.Kill(); }

        // Only indices from 1 to one less than the cap move, and the newest box at 0 stays at its
        // spawn origin. With a step of 50, index 2 tweens to local y 100.
        if (negSortIndex > 0 && negSortIndex < MyMng.MaxAnnBoxNumSameTime)
        {
            float Values = FloatingDistance * negSortIndex;

            //开始浮动
            FloatingTw = transform.DOLocalMove(new Vector3(0.0f, FloatingDistance, 0.0f) * negSortIndex, FloatingTime, false).OnComplete(() =>
              {
                  // Clearing the field marks that no move is in progress, so later Kill checks
                  // skip it.
                  FloatingTw.Kill();
                  FloatingTw = null;
              });
        }
    }

    /// <summary>
    /// 移除本体UI
    /// </summary>
    public void DespawnAnnBox()
    {
        //停止生存计时器
        if (DespawnCoro != null) {StopCoroutine(DespawnCoro); DespawnCoro = null; }

        //然后杀掉位移Tw
        if (FloatingTw != null){ FloatingTw.Kill(); FloatingTw = null; }

        //清空文本  这样以后可以直接对象池复用
        ContentText.text = string.Empty;

        //删除UI
        UIPool.Despawn(transform);
    }
}
