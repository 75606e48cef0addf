/*
 * Merchant NPC that sells a set of gear chosen through LootManager. Start turns the inspector list
 * of article entries into a dictionary keyed by TypeOfArticle, and GetArticleNode and
 * ArticleDisplay pick dialogue start nodes from it. ShowGoods and RefreshItem run DecideTheLoot,
 * which keeps still-available leftovers and refills the offer only when none remain. DecideTheLoot
 * also bans newly chosen IDs from dropping elsewhere and opens the merchant list UI. SellItem
 * removes a sold ID, and CloseSellPanel releases the leftovers, shows a closing line and sets the
 * next greeting node.
 */
using System.Collections.Generic;
using UnityEngine;
using VIDE_Data;

/// <summary>
/// 商业NPC ： 拥有出售复数装备的能力
/// </summary>
public class MerchantNPC : BasicNPC
{
    /// <summary>
    /// NPC文本属性相关
    /// </summary>
    public enum TypeOfArticle
    {
        Welcome,
        BuySomething,       //一次交易完成后触发为内的文本
        Refresh,
        NotEnoughCash,
        Close_Gen,
        Close_BuySomething,
        Close_BuyAir,
        NoMoreGoods,

    }
    [System.Serializable]
    public struct St_Arti_MerchantNPC
    {
        public TypeOfArticle ArticleType;   //文本类型
        public List<int> NodeIndexList;     //文本节点id
    }

    public RActSpawnLoot.TypeOfLootDecision LootDecisionType;
    public int EquipmentLootNum;            //允许Loot的件数
    /// <summary>
    /// CloseSellPanel reads this to choose the closing line and then resets it to false.
    /// </summary>
    [HideInInspector] public bool BuyAnythingThisTime;          //这次是否买了东西

    [Tooltip("初始房商人对话文本相关")]
    public List<St_Arti_MerchantNPC> MerChantNPCArticle;

    [Tooltip("决定的被动Loot的ID")]
    public List<int> LootPAbIDList = new List<int>();

    public Animator Neon;

    [Tooltip("上次离开时的装备ID")]
    public List<int> LastTimeRemainedEIDList = new List<int>();

    protected Dictionary<TypeOfArticle, List<int>> m_ArtiDict_MerchantNPC
        = new Dictionary<TypeOfArticle, List<int>>();

    protected override void Start()
    {
    for (int i=0;i< MerChantNPCArticle.Count;i++)
        {
            // Dictionary.Add throws on a repeated key, so each ArticleType may appear only once in
            // MerChantNPCArticle.
            m_ArtiDict_MerchantNPC.Add(MerChantNPCArticle[i].ArticleType, MerChantNPCArticle[i].NodeIndexList);
        }
        // After this the inspector list is null, and only the dictionary holds the node lists.
        MerChantNPCArticle.Clear();
        MerChantNPCArticle = null;
    }

    /// <summary>
    /// 根据文本属性获得对应文本节点初始点
    /// </summary>
    /// <param name="articleType"></param>
    /// <returns></returns>
    public int GetArticleNode(TypeOfArticle articleType)
    {
        if (m_ArtiDict_MerchantNPC[articleType].Count != 0)
        {
            // Random.Range with ints excludes the upper bound, so a list [12, 15] returns 12 or 15
            // with equal chance.
            int tempIndex = m_ArtiDict_MerchantNPC[articleType][Random.Range(0, m_ArtiDict_MerchantNPC[articleType].Count)];
            
            return tempIndex;
        }
        else
        {
            Debug.LogError("遗失对话文本 : " + articleType.ToString());
            // -1 is the missing-node result, and callers write it straight into overrideStartNode.
            return -1;
        }
    }
    /// <summary>
    /// 在对应属性中读取相应序列的文本
    /// </summary>
    /// <param name="articleType"></param>
    /// <param name="inListIndex">需要指定的序列数</param>
    /// <returns></returns>
    public int GetArticleNode(TypeOfArticle articleType,int inListIndex)
    {
        // With 2 nodes, index 1 passes this check, while index 2 logs an error and returns -1.
        if (m_ArtiDict_MerchantNPC[articleType].Count > inListIndex)
        {
            return m_ArtiDict_MerchantNPC[articleType][inListIndex];
        }
        else
        {
            Debug.LogError("对话文本遗失 ： " + articleType.ToString() + "  队列内序号 ： " + inListIndex);
            return -1;
        }
    }
    public void CloseSellPanel()
    {
        LootManager.LootMngIns.CloseMerchantListUI();
        // Control and camera stay locked because the dialogue goes on with a closing line after
        // the panel closes.
        MyPlayer.TogglePlayerActionPermit(false, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);

        if (BuyAnythingThisTime)
        {
            ArticleDisplay(TypeOfArticle.Close_BuySomething);
            PlayThxAnim();
        }
        else
        {
            PlayTalk();
            ArticleDisplay(TypeOfArticle.Close_Gen);
        }

        BuyAnythingThisTime = false;

        //关闭界面时不再维持剩余装备的维持可Loot流程
        for (int i=0;i< LastTimeRemainedEIDList.Count;i++)
        {
                LootManager.LootMngIns.RecoverGearDropPermission(LastTimeRemainedEIDList[i]); 
        }

        // The next conversation greets normally while any gear can still drop, and starts at a
        // NoMoreGoods node otherwise.
        if(LootManager.LootMngIns.CheckIfCanDropEquip(LootManager.LimitTypeOfGearDrop.AnyType))
            MyDialogue.overrideStartNode = GetArticleNode(TypeOfArticle.Welcome);
        else
            MyDialogue.overrideStartNode = GetArticleNode(TypeOfArticle.NoMoreGoods);

        // Turning the trigger off and on within one call resets its contact state with colliders
        // already inside it.
        MainTrigger.enabled = false;
        MainTrigger.enabled = true;
    }
    protected override void EnterTalkingAnim()
    {
        base.EnterTalkingAnim();
        PlayTalk();
    }
    protected override void ExitTalkingAnim()
    {
        base.ExitTalkingAnim();
        Neon.SetBool("Talk", false);
    }
    public void PlayThxAnim()
    {
        MyAnimator.SetBool("PlayThanks", true);
        Neon.SetBool("PlayThanks", true);
        // Invoke clears the bool by method name 0.1 s later, so it acts as a short pulse rather
        // than a held state.
        Invoke("CloseThxTrigger", 0.1f);
    }
    public void PlayTalk()
    {
        Neon.SetBool("Talk", true);
    }
    /// <summary>
    /// 关闭特别bool
    /// </summary>
    protected void CloseThxTrigger()
    {
        MyAnimator.SetBool("PlayThanks", false);
        Neon.SetBool("PlayThanks", false);
    }
    public void PlayFailActionAnim()
    {
        MyAnimator.SetBool("ActionFail", true);
        Neon.SetBool("ActionFail", true);
        Invoke("CloseFailTrigger", 0.1f);
    }
    protected void CloseFailTrigger()
    {
        MyAnimator.SetBool("ActionFail", false);
        Neon.SetBool("ActionFail", false);
    }

    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();
    }
    /// <summary>
    /// 和NPC对话到了选择购物时展示商品
    /// </summary>
    public void ShowGoods()
    {
        // This is skipped while the goods panel is already open, so a repeated dialogue action
        // does not run the loot choice again.
        if (!LootManager.LootMngIns.LootInfoMng.GoodsPanel.activeInHierarchy)
        {
            LootManager.LootMngIns.LootInfoMng.GoodsSellPanelScript.BlackMask.enabled = true;
            DecideTheLoot(LootManager.LimitTypeOfGearDrop.AnyType, false);
        }
    }
    /// <summary>
    /// 新一轮的购物流程开始，会有新的Loot
    /// </summary>
    public void RefreshItem(LootManager.LimitTypeOfGearDrop limitType)
    {
        // Old offers are released and cleared first, so DecideTheLoot sees an empty list and draws
        // a whole new set.
        for (int i = 0; i < LastTimeRemainedEIDList.Count; i++)
        {
            LootManager.LootMngIns.RecoverGearDropPermission(LastTimeRemainedEIDList[i]);
        }
        LastTimeRemainedEIDList.Clear();

        DecideTheLoot(limitType, true);    
    }
    /// <summary>
    /// 卖出一件东西，且不再参与这一轮的scrap
    /// </summary>
    /// <param name="EID"></param>
    public void SellItem(int EID)
    {
        // The sold ID stays banned after it leaves the list, so it cannot drop again this round.
        LastTimeRemainedEIDList.Remove(EID);
        LootManager.LootMngIns.BanGearDropPermission(EID);
    }
    /// <summary>
    /// 商家决定装备掉落
    /// </summary>
    /// <param name="limitType"></param>
    public virtual void DecideTheLoot(LootManager.LimitTypeOfGearDrop limitType ,bool isFresh)
    {
        switch(LootDecisionType)
        {
            case RActSpawnLoot.TypeOfLootDecision.ByLootMngRule:
                {
                    //还是先把已经运作过的Equip清掉，只允许同一轮中掉落一个装备，只要保证LootListIndex是从0开始就行
                    LootManager.LootMngIns.PrepareWorkBeforeDropLoot();

                    int EIDindex;
                    List<int> equipIDChosenList = new List<int>();

                    //先确定已经拥有的装备是否还启用
                    for (int i = 0; i < LastTimeRemainedEIDList.Count; i++)
                    {
                        // RemoveAt followed by i-- re-checks the element that moved into slot i.
                        if (!LootManager.CheckEquipIfAvail(LastTimeRemainedEIDList[i]))
                        {
                            LastTimeRemainedEIDList.RemoveAt(i);
                            i--;
                        }
                    }

                    //仅在没有剩余装备时按照最大数补充
                    for (int j = EquipmentLootNum - LastTimeRemainedEIDList.Count; j > 0 && LastTimeRemainedEIDList.Count == 0; j--)
                    {
                        EIDindex = LootManager.LootMngIns.DecideEquipmentIDFromTheGenre(limitType);
                        LootManager.LootMngIns.BanGearDropPermission(EIDindex);

                        equipIDChosenList.Add(EIDindex);

                    }

                    for (int i = 0; i < equipIDChosenList.Count; i++)
                    {
                        // An ID of 0 is not offered, so fewer than EquipmentLootNum items can
                        // appear.
                        if(equipIDChosenList[i] != 0)
                            LastTimeRemainedEIDList.Add(equipIDChosenList[i]);
                    }
                }
                break;
            default:
                break;
        }

        //商品描述 
        LootManager.LootMngIns.OpenMerchantListUI(LastTimeRemainedEIDList, this, isFresh);
    }
    /// <summary>
    /// 对话时显示对话文本，默认从头开始
    /// </summary>
    /// <param name="articleType"></param>
    public void ArticleDisplay(TypeOfArticle articleType)
    {
        // Unlike the base ArticleDisplay(int), this picks the node at random from the article
        // type's list.
        MyDialogue.overrideStartNode = GetArticleNode(articleType);
        DialogueUIManager.DialogueMng.TotalInteract(MyDialogue, this);
    }
    /// <summary>
    /// 重设对话节点，为节点在对应属性列表中的序列数
    /// </summary>
    /// <param name="articleType"></param>
    /// <param name="inListIndex">在对应属性的节点列表中哪个序列条目 </param>
    public void ArticleDisplay(TypeOfArticle articleType,int inListIndex)
    {
        MyDialogue.overrideStartNode = GetArticleNode(articleType,inListIndex);
        DialogueUIManager.DialogueMng.TotalInteract(MyDialogue, this);
    }
}
