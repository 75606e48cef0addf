/*
 * Adds tutorial data to a DungeonRoom: NPC stand points and guide bricks set in the inspector,
 * plus an NPC reference hidden from it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 教程关卡中各房间的基类，房间的门、敌人、战利品等沿用DungeonRoom，
/// 这里加上教程流程需要的引导NPC及其站位、引导地砖
/// </summary>
public class BasicTutorialRoom : DungeonRoom
{
    /// <summary>
    /// Both lists start empty, never null.
    /// </summary>
    [Header("教程房间")]
    [Tooltip("教程NPC在本房间的站立位置")]
    public List<Transform> TutoNPCStandPosList = new List<Transform>();
    [Tooltip("本房间的引导地砖")]
    public List<EffectAnimObj> TutorialGuideBrickList = new List<EffectAnimObj>();

    /// <summary>
    /// 教程机器狗NPC，由TutorialManager生成后赋值
    /// </summary>
    [HideInInspector] public TutorialNPC TutorialRob;
}
