/*
 * Connects VIDE dialogue data to the on-screen dialogue box. An interaction begins a dialogue
 * through VD, and VD's node-change event refreshes either the NPC line or the player's choice
 * boxes. The end event closes the box and notifies the NPC. NPC lines advance by key press or
 * another interaction, while player nodes advance only through SelectChoice. m_CurTalkingNPC is
 * kept so the NPC can be told when the dialogue ends.
 */
using System.Collections.Generic;
using UnityEngine;
using VIDE_Data;

/// <summary>
/// 对话UI管理器：开始、推进、结束NPC的对话（VIDE对话数据），
/// 把NPC的台词显示在对话框中，玩家节点的各个选项显示在选择框中
/// </summary>
public class DialogueUIManager : MonoBehaviour
{
    public static DialogueUIManager DialogueMng;

    [Tooltip("对话框根节点")]
    public GameObject DialogueBoxRoot;
    [Tooltip("NPC台词的显示容器")]
    public DialogueContainer NPCContainer;
    [Tooltip("玩家选项框，按序号对应选项")]
    public List<DialogueChoiceBox> ChoiceBoxList = new List<DialogueChoiceBox>();
    [Tooltip("推进对话的按键")]
    public KeyCode NextKey = KeyCode.E;

    /// <summary>
    /// 当前正在对话的NPC
    /// </summary>
    protected BasicNPC m_CurTalkingNPC;

    /// <summary>
    /// 是否正在对话中
    /// </summary>
    public bool IsInDialogue
    {
        get { return VD.isActive; }
    }

    private void Awake()
    {
        // A static instance; a later manager's Awake replaces an earlier one.
        DialogueMng = this;
    }

    private void Start()
    {
        VD.OnNodeChange += UpdateUI;
        VD.OnEnd += OnDialogueEnd;
        ToggleDialogueBoxVision(false);
    }

    private void OnDestroy()
    {
        // VD's events are static, so without unsubscribing they would keep calling this destroyed
        // manager.
        VD.OnNodeChange -= UpdateUI;
        VD.OnEnd -= OnDialogueEnd;
    }

    private void Update()
    {
        //NPC台词节点按键推进，玩家节点需选择选项
        if (IsInDialogue && !VD.nodeData.isPlayer && Input.GetKeyDown(NextKey))
        {
            VD.Next();
        }
    }

    /// <summary>
    /// 与NPC交互：不在对话中时从对话的起始节点（overrideStartNode）开始对话，否则推进到下一节点
    /// </summary>
    /// <param name="dialogue"></param>
    /// <param name="npc"></param>
    public void TotalInteract(VIDE_Assign dialogue, BasicNPC npc)
    {
        if (!IsInDialogue)
        {
            // The NPC is stored before the dialogue starts, so the end path can notify it.
            m_CurTalkingNPC = npc;
            ToggleDialogueBoxVision(true);
            VD.BeginDialogue(dialogue);
        }
        else
        {
            VD.Next();
        }
    }

    /// <summary>
    /// 显示或隐藏对话框
    /// </summary>
    /// <param name="toggle"></param>
    public void ToggleDialogueBoxVision(bool toggle)
    {
        DialogueBoxRoot.SetActive(toggle);
    }

    /// <summary>
    /// 玩家选择了某个选项，由DialogueChoiceBox点击时调用
    /// </summary>
    /// <param name="index">选项序号</param>
    public void SelectChoice(int index)
    {
        if (!IsInDialogue || !VD.nodeData.isPlayer)
            return;

        // The chosen index is written into the current node before Next, so VD follows that
        // option.
        VD.nodeData.commentIndex = index;
        VD.Next();
    }

    /// <summary>
    /// 单纯停止当前对话并隐藏对话框，不通知NPC
    /// </summary>
    public void PureStopDialogue()
    {
        if (IsInDialogue)
        {
            VD.EndDialogue();
        }
        ToggleDialogueBoxVision(false);
        m_CurTalkingNPC = null;
    }

    /// <summary>
    /// 退出当前对话，并通知NPC对话结束
    /// </summary>
    public void ExitCurrentDialogue()
    {
        // Captured first because PureStopDialogue clears m_CurTalkingNPC.
        BasicNPC talkingNPC = m_CurTalkingNPC;
        PureStopDialogue();
        if (talkingNPC)
        {
            talkingNPC.OnTalkEnd();
        }
    }

    /// <summary>
    /// 按当前游戏语言切换对话文本的语言
    /// </summary>
    public void SwitchLanguage()
    {
        // The language enum's name is used as the VIDE language name.
        VD.SetCurrentLanguage(TotalMMManager.TotalMMMng.GameLanguage.ToString());
    }

    /// <summary>
    /// 节点变化时刷新对话框：NPC节点显示当前台词，玩家节点显示所有选项
    /// </summary>
    /// <param name="data"></param>
    protected void UpdateUI(VD.NodeData data)
    {
        NPCContainer.gameObject.SetActive(!data.isPlayer);
        for (int i = 0; i < ChoiceBoxList.Count; i++)
        {
            // With 2 options and 4 boxes, boxes 0 and 1 are shown. Options beyond the box count
            // are not displayed, and on NPC nodes every box is hidden.
            bool hasChoice = data.isPlayer && i < data.comments.Length;
            ChoiceBoxList[i].gameObject.SetActive(hasChoice);
            if (hasChoice)
            {
                ChoiceBoxList[i].AssignCommentIndex(i);
                ChoiceBoxList[i].RelText.text = data.comments[i];
            }
        }

        if (!data.isPlayer)
        {
            NPCContainer.Comment.text = data.comments[data.commentIndex];
            NPCContainer.TalkerName.text = data.tag;
            // Without a sprite, the previous speaker's icon stays.
            if (data.sprite != null)
            {
                NPCContainer.TalkerHeadIcon.sprite = data.sprite;
            }
        }
    }

    /// <summary>
    /// 对话走到结束节点
    /// </summary>
    /// <param name="data"></param>
    protected void OnDialogueEnd(VD.NodeData data)
    {
        ExitCurrentDialogue();
    }
}
