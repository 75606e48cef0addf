/*
 * Interactive puzzle toggle that holds a list of linked toggles; interacting only runs the base
 * behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzleToggle_ZeroOrOne : InteractiveObj
{
    [Header("谜题开关_0或1型")]
    [Tooltip("所连接的开关")]
    public List<PuzzleToggle_ZeroOrOne> LinkedToggleList;

    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();


    }










}
