/*
 * Tutorial NPC that switches its dialogue between fixed start nodes. It falls asleep after
 * TimeToSleep calls to AddupZ, and finishing a talk clears that count.
 */
using UnityEngine;

public class TutorialNPC : BasicNPC
{
    protected int m_ZCount;
    public int TimeToSleep = 5;

    public void RecoverOriginTalkStartNode()
    {
        MyDialogue.overrideStartNode = 0;
    }
    public void ConvertToIdleTalkNode()
    {
        MyDialogue.overrideStartNode = 21;
    }
    public void ConvertToFinalTalkNode()
    {
        MyDialogue.overrideStartNode = 37;
    }

    public override void OnTalkEnd()
    {
        base.OnTalkEnd();
        m_ZCount = 0;
        MyAnimator.SetBool("Sleep", false);
    }
    /// <summary>
    /// For example, with TimeToSleep 5 the fifth call sets Sleep and the count starts again from 0.
    /// </summary>
    public void AddupZ()
    {
        m_ZCount++;
        if(m_ZCount >= TimeToSleep)
        {
            MyAnimator.SetBool("Sleep", true);
            m_ZCount = 0;
        }
    }
}
