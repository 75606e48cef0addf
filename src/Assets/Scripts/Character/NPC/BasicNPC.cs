/*
 * Base NPC behaviour. A room calls InitTheNPC at spawn, and ActiveNPC and InactiveNPC then switch
 * the animator, the render sorting and the Idle or Inactive state. Interacting runs
 * StartMyDialogue, which hands the VIDE_Assign to the dialogue manager and can turn the body
 * toward the player. EnterTalkingAnim then locks player control and camera follow. OnTalkEnd
 * undoes this through ExitTalkingAnim, which gives control back after a short delay. While Idle,
 * Update keeps the NPC facing the player when AlwaysFaceToPlayer is set.
 */
using UnityEngine;

/// <summary>
/// NPC基类
/// </summary>
public class BasicNPC : InteractiveObj
{
    [Header("NPC")]
    public TotalStateOfNPC NPCTotalState;       //总体状态
    /// <summary>
    /// Assigned only in ActiveNPC. EnterTalkingAnim and AbleController use it without a null check,
    /// so the NPC must be activated before talking.
    /// </summary>
    [HideInInspector] public Player MyPlayer;   //玩家引用

    [Tooltip("整体翻转部分")] 
    public Transform EntirePart;
    [Tooltip("对话时是否面向玩家")]
    public bool IfFaceToPlayerWhenTalk;
    [Tooltip("是否总朝向玩家")]
    public bool AlwaysFaceToPlayer;
    [Tooltip("Animator")]
    public Animator MyAnimator;
    [Tooltip("对话内容组件")]
    public VIDE_Assign MyDialogue;

    protected Vector3 m_ToPlayerVec;
    /// <summary>
    /// Holds the last computed side. It keeps its old value when MyPlayer is null, and it starts as
    /// OnPlayerLeft, the enum's first value.
    /// </summary>
    protected TypeOfPlayerSide PlayersideType;

    [Tooltip("交互后是否会自动进入交谈动画")]
    public bool IfAutoEnterTalkAnim = true;
    protected string m_talkAnimBool = "Talk";

    //额外表现组件
    protected PathologicalGames.SpawnPool EffectPool;

    /// <summary>
    /// 总体状态
    /// </summary>
    public enum TotalStateOfNPC
    {
        Inactive,
        Idle,
        Dialogue
    }

    /// <summary>
    /// 玩家所处的相对位置
    /// </summary>
    protected enum TypeOfPlayerSide
    {
        OnPlayerLeft,
        OnPlayerRight
    }

    /// <summary>
    /// 在房间生成时初始化NPC
    /// </summary>
    public virtual void InitTheNPC()
    {
        MyAnimator.enabled = false;

        EffectPool = MetalMindGameManager.GMInstance.EffectPool;
    }

    /// <summary>
    /// 激活NPC
    /// </summary>
    public virtual void ActiveNPC()
    {
        EnableAnimator(true);

        NPCTotalState = TotalStateOfNPC.Idle;
        MyPlayer = MetalMindGameManager.PlayerSc;

        ToggleRenderSort(true);
    }
    /// <summary>
    /// 使NPC失活
    /// </summary>
    public virtual void InactiveNPC()
    {
        NPCTotalState = TotalStateOfNPC.Inactive;
        EnableAnimator(false);

        ToggleRenderSort(false);
    }
    protected virtual void EnableAnimator(bool toggle)
    {
        MyAnimator.enabled = toggle;
    }

    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();
        StartMyDialogue();
    }
    /// <summary>
    /// 开始执行触发的对话
    /// </summary>
    public virtual void StartMyDialogue()
    {
        if (MyDialogue == null)
            return;

        // Any current dialogue is stopped first, so this NPC's dialogue replaces it instead of
        // running alongside it.
        DialogueUIManager.DialogueMng.PureStopDialogue();
        DialogueUIManager.DialogueMng.TotalInteract(MyDialogue, this);

        if(IfFaceToPlayerWhenTalk)
            FaceToPlayer();
        if (IfAutoEnterTalkAnim)
            EnterTalkingAnim();
    }
    /// <summary>
    /// 停止触发的对话
    /// </summary>
    public virtual void StopMyDialogue()
    {
        DialogueUIManager.DialogueMng.ExitCurrentDialogue();
    }
    /// <summary>
    /// 重设初对话节点再执行对话
    /// </summary>
    /// <param name="startNode"></param>
    public virtual void AssignStartNodeToTalk(int startNode)
    {
        // The overridden start node stays on MyDialogue for later conversations until something
        // sets it again.
        MyDialogue.overrideStartNode = startNode;
        StartMyDialogue();
    }
    /// <summary>
    /// 支线对话先开关
    /// </summary>
    /// <param name="toggle"></param>
    public virtual void ToggleDialogueBoxVision(bool toggle)
    {
        DialogueUIManager.DialogueMng.ToggleDialogueBoxVision(toggle);
    }

    protected override void Update()
    {
        base.Update();

        switch (NPCTotalState)
        {
            case TotalStateOfNPC.Idle:
                {
                    // This runs every frame while Idle, which is why FaceToPlayer only has a
                    // lasting effect from Update.
                    if(AlwaysFaceToPlayer)
                        FaceToPlayer();
                }
                break;
        }
    }
    /// <summary>
    /// 用点乘判断玩家前往NPC的向量与NPC朝向向量，从而判断玩家在NPC左或者右
    /// </summary>
    protected void CheckPlayerSide()
    {
        if (MyPlayer == null)
            return;

        m_ToPlayerVec = (MyPlayer.transform.position - transform.position).normalized;
        // Only the horizontal direction decides the side. With the NPC at x=2 and the player at
        // x=5 the dot is positive, so OnPlayerRight; an equal x gives 0 and also counts as right.
        float dotRes = Vector3.Dot(m_ToPlayerVec, Vector3.right);
        if (dotRes >= 0)
            PlayersideType = TypeOfPlayerSide.OnPlayerRight;
        else
            PlayersideType = TypeOfPlayerSide.OnPlayerLeft;
    }
    /// <summary>
    /// 朝向玩家，且想真正生效需要在update里面执行
    /// </summary>
    protected virtual void FaceToPlayer()
    {
        CheckPlayerSide();

        // A player on the left mirrors the body to x scale -1, and a player on the right gets the
        // normal scale.
        switch(PlayersideType)
        {
            case TypeOfPlayerSide.OnPlayerLeft:
                {
                    FlipNPCBody(1);
                }
                break;
            case TypeOfPlayerSide.OnPlayerRight:
                {
                    FlipNPCBody(0);
                }
                break;
        }
    }

    /// <summary>
    /// 翻转NPC
    /// </summary>
    /// <param name="index"></param>
    public virtual void FlipNPCBody(int index)
    {
        if (EntirePart == null)
            return;
        // Index 0 restores scale (1,1,1), and any other value mirrors the body on x.
        if (index == 0)
            EntirePart.localScale = new Vector3(1, 1, 1);
        else
            EntirePart.localScale = new Vector3(-1, 1, 1);
    }

    public virtual void HideNPC()
    {
        InactiveNPC();

        gameObject.SetActive(false);

        ToggleOutLine(false);
    }

    protected virtual void EnterTalkingAnim()
    {
        // Input and camera follow are locked with this NPC's object as the key, and AbleController
        // releases them with the same object.
        MyPlayer.TogglePlayerActionPermit(false, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);

        MyAnimator.SetBool(m_talkAnimBool, true);
    }
    protected virtual void ExitTalkingAnim()
    {
        // Invoke finds the method by its name, so renaming AbleController stops control from
        // coming back. The talk bool is cleared at once, and control returns 0.25 s later.
        Invoke("AbleController", 0.25f);
        MyAnimator.SetBool(m_talkAnimBool, false); 
    }
    protected void AbleController()
    {
        MyPlayer.TogglePlayerActionPermit(true, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
    }

    public virtual void OnTalkEnd()
    {
        ExitTalkingAnim();
    }
    /// <summary>
    /// 对话时显示对话文本
    /// </summary>
    /// <param name="index">对话节点指针</param>
    public virtual void ArticleDisplay(int index)
    {
        // This jumps to a node inside an ongoing flow. Unlike StartMyDialogue, it neither stops
        // the current dialogue nor turns or animates the NPC.
        MyDialogue.overrideStartNode = index;
        DialogueUIManager.DialogueMng.TotalInteract(MyDialogue, this);
    }
}
