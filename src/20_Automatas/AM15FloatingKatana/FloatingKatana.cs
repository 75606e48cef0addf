/*
 * Links a floating blade automaton to the samurai ability on its body equipment. InitAutomata
 * caches that ability, and AMCalledBack tells it about the recall before the base recall runs.
 */
using UnityEngine;
using BodyEqAAb;

// 浮游刀类
public class FloatingKatana : Automata
{
    protected AAb_SamuraiLegacy m_Samurai;
    protected float m_tempRotateAngle;
    protected Vector3 m_tempTowardVec;
    protected float m_tempDistance;
    protected float m_baseDistance = 1.3f;
    //
    public override void InitAutomata<T>(T summoner)
    {
        base.InitAutomata(summoner);
        // This finds the samurai component on the related equipment ability's object.
        m_Samurai = RelativeAbAct.RelativeBEAAb.GetComponent<AAb_SamuraiLegacy>();
    }
    //
    public override void AMCalledOut()
    {
        base.AMCalledOut();
    }
    //
    public override void AMCalledBack()
    {
        m_Samurai.WhenFkCallBack(this);
        base.AMCalledBack();
    }
}
