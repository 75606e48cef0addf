/*
 * Runs the announcement UI, which has two parts: a board panel and a stack of short messages.
 * Opening or closing the board switches UIManager's current UI module and shows or hides the main
 * panel. The community form also turns on four link buttons. Each short message is a
 * SimpleAnnounceWordUIBox spawned from UIManager's pool and tracked in CurAnnBoxList from oldest
 * to newest. When the cap is reached the oldest box is despawned, and the older boxes are then
 * floated up one slot per place behind the newest. A box that despawns calls OnAnAnnBoxDespawned
 * so it leaves the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;

/// <summary>
/// 展示公告的公告栏模块
/// </summary>
public class AnnouncementBoardMng : MonoBehaviour
{
    /// <summary>
    /// Shown by OpenAnnBoard and hidden by CloseAnnBoard.
    /// </summary>
    [Tooltip("主体面板")]
    public GameObject MainPart;

    #region 展示简单公告相关
    /// <summary>
    /// New boxes are spawned under this parent at local zero. Boxes also read its position when
    /// they are initialised.
    /// </summary>
    [Foldout("简单公告话语相关", true)]
    [Tooltip("简单公告话语 父节点")]
    public Transform SimpleAnnBoxParent;
    [Tooltip("简单公告语UIprefab")]
    public GameObject SimpleAnnBoxPre;

    /// <summary>
    /// The three colours are read by each box in InitAnnBox to tint its background by its type.
    /// </summary>
    [Tooltip("")]
    public Color NormalAnnBoxColor;
    [Tooltip("")]
    public Color WarningAnnBoxColor;
    [Tooltip("")]
    public Color BenefitAnnBoxColor;

    /// <summary>
    /// Holds only the most recently spawned box and is overwritten on every ShowASimpleAnnBox.
    /// </summary>
    protected SimpleAnnounceWordUIBox SpawnedAnnBox;

    #endregion

    /// <summary>
    /// 公告版的展示形式
    /// </summary>
    public enum FormOfAnnBoard
    {
        /// <summary>
        /// Default adds nothing beyond the main panel, while CommunityLink also shows the link
        /// buttons.
        /// </summary>
        Default, CommunityLink,
    }

    /// <summary>
    /// 公告栏展示形式
    /// </summary>
    public FormOfAnnBoard AnnBoardForm;

    #region 本模块UI相关
    /// <summary>
    /// These buttons are activated only by ShowCommunityStuff.
    /// </summary>
    public BasicSingleButton Btn_Twitter;
    public BasicSingleButton Btn_Weibo;
    public BasicSingleButton Btn_QQ;
    public BasicSingleButton Btn_Discord;

    #endregion



    /// <summary>
    /// 简易公告语存在时间
    /// </summary>
    [Tooltip("每条公告存在时长")]
    public float AnnBoxLifeTime = 3f;

    /// <summary>
    /// 每条公告弹出或者向下浮动的距离 需要在开头获取单条公告UI的y大小 然后加上下面这个值
    /// </summary>
    [Tooltip("")]
    public float AnnBoxFloatDeltaDis = 10f;

    /// <summary>
    /// 向下浮动的时间
    /// </summary>
    [Tooltip("")]
    public float AnnBoxFloatTime = 0.6f;

    /// <summary>
    /// Caps how many boxes are visible together. Boxes also read it to decide which positions may
    /// float.
    /// </summary>
    [Tooltip("")]
    public int MaxAnnBoxNumSameTime = 3;

    /// <summary>
    /// Entries are appended in spawn order, so index 0 is always the oldest box still tracked.
    /// </summary>
    [Foldout("简单公告话语相关",false)]
    /// <summary>
    /// 当前正在显示的公告UI预制体列表
    /// </summary>
    public List<SimpleAnnounceWordUIBox> CurAnnBoxList = new List<SimpleAnnounceWordUIBox>();

    /// <summary>
    /// 简单公告话语的展示类型
    /// </summary>
    public enum TypeOfSimpleAnnBox { Normal, Warning, Benefit, }

    private void Start()
    {
        // Clamped so the cap check in ShowASimpleAnnBox always has room for at least one box.
        if (MaxAnnBoxNumSameTime < 1) { MaxAnnBoxNumSameTime = 1; }
    }

    void Update()
    {
        // Pressing Y shows a sample Normal announcement.
        if(Input.GetKeyDown(KeyCode.Y))
        {
            ShowASimpleAnnBox("Annnnnnnnn",TypeOfSimpleAnnBox.Normal);
        }
    }


    //展示公告面板相关-------------------------------------
    /// <summary>
    /// 开启公告面板
    /// </summary>
    /// <param name="form">公告面板形式</param>
    public void OpenAnnBoard(FormOfAnnBoard form)
    {
        //先更新全局的UI展示模块
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.AnnouncementBoard);

        //显示主体部分
        MainPart.SetActive(true);

        //根据不同的形式展示UI
        switch(form)
        {
            // Default needs no extra setup.
            case FormOfAnnBoard.Default:

                break;

            case FormOfAnnBoard.CommunityLink:

                ShowCommunityStuff();

                break;
        }

        // Runs after the form-specific buttons are set up.
        InitAnnBoardUI();
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    public void InitAnnBoardUI()
    {

    }

    /// <summary>
    /// 关闭公告栏
    /// </summary>
    public void CloseAnnBoard()
    {
        //重置UI展示的全局模块
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);

        //关闭主体部分
        MainPart.SetActive(false);
    }
    //---------------------------------------------

    //简单公告展示相关-------------------------------------

    /// <summary>
    /// 多少秒后发送一条简单公告
    /// </summary>
    /// <param name="delayTime"></param>
    /// <param name="content"></param>
    /// <param name="type"></param>
    public void DelayShowASimpleAnnBox(float delayTime, string content , TypeOfSimpleAnnBox type)
    {
        // Runs as a coroutine on this component, so deactivating or destroying it stops messages
        // that have not been shown yet.
        StartCoroutine(m_DelayShowASimpleAnnBox(delayTime, content , type));
    }



    protected IEnumerator m_DelayShowASimpleAnnBox(float delayTime , string content , TypeOfSimpleAnnBox type)
    {
        yield return new WaitForSeconds(delayTime);
        ShowASimpleAnnBox(content,type);
    }

    /// <summary>
    /// 展示一条简单公告
    /// </summary>
    /// <param name="content"></param>
    /// <param name="type"></param>
    public void ShowASimpleAnnBox(string content, TypeOfSimpleAnnBox type)
    {
        //从对象池里生成一个公告UI预制体
        SpawnedAnnBox = UIManager.UIMInstance.UIPool.Spawn(SimpleAnnBoxPre, SimpleAnnBoxParent).GetComponent<SimpleAnnounceWordUIBox>();
        //本地坐标要设置成0
        SpawnedAnnBox.transform.localPosition = Vector3.zero;

        //然后初始化这条公告
        SpawnedAnnBox.InitAnnBox(content , type , AnnBoxLifeTime , AnnBoxFloatDeltaDis , AnnBoxFloatTime);

        //判断一下 如果当前的最大值超过
        //删掉第一条
        if(CurAnnBoxList.Count > 0 && CurAnnBoxList.Count >= MaxAnnBoxNumSameTime)
        {
            // Example with a cap of 3 and boxes A, B, C: adding D despawns A. A's OnDespawned
            // hands it to OnAnAnnBoxDespawned, which removes it from the list.
            CurAnnBoxList[0].DespawnAnnBox();
        }

        CurAnnBoxList.Add(SpawnedAnnBox);

        //让其他所有公告栏向上浮动
        //让其他所有公告栏向上浮动
        int negSortIndex = -1;
        for (int i = 0; i < CurAnnBoxList.Count; i++)
        {
            // This gives how many places the entry sits behind the newest. With B, C, D the values
            // are 2, 1 and 0, so B rises two slots, C rises one and D stays at the origin.
            negSortIndex = CurAnnBoxList.Count - 1 - CurAnnBoxList.IndexOf(CurAnnBoxList[i]);

            //那些处于倒数第一位的 不需要上浮
            if (negSortIndex > 0)
            {
                // The box itself ignores indices at or beyond the cap.
                CurAnnBoxList[i].FloatToUpperPos(negSortIndex);
            }

        }
    }

    /// <summary>
    /// 某个公告的时长走完 已经消失  要在公告框内删除
    /// </summary>
    public void OnAnAnnBoxDespawned(SimpleAnnounceWordUIBox box)
    {
        // The Contains check makes a repeated despawn notification harmless.
        if (CurAnnBoxList.Contains(box))
        {
            CurAnnBoxList.Remove(box);
        }
    }
    //---------------------------------------------

    //展示社区相关的东西
    protected void ShowCommunityStuff()
    {
        // Only activates the buttons. Their click handlers are the Open methods below.
        Btn_Twitter.gameObject.SetActive(true);
        Btn_Weibo.gameObject.SetActive(true);
        Btn_QQ.gameObject.SetActive(true);
        Btn_Discord.gameObject.SetActive(true);
    }

    //---------------------------------
    //不同的社区链接

    public void OpenCommunityURL01()
    {
        // Each of these methods passes a fixed address to Application.OpenURL, which opens it
        // outside the game.
        Application.OpenURL("www.baidu.com");
    }

    public void OpenCommunityURL02()
    {
        Application.OpenURL("www.baidu.com");
    }

    public void OpenWeibo()
    {
        Application.OpenURL("https://weibo.com/examplestudio");
    }
    public void OpenDiscord()
    {
        Application.OpenURL("https://discord.com/invite/EXAMPLE");
    }
    public void OpenQQ()
    {
        Application.OpenURL("https://qm.qq.com/cgi-bin/qm/qr?k=QQ_GROUP_KEY&jump_from=webapi");
    }
    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }

    //-----------------------------------
}
