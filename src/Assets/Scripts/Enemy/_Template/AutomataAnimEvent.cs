/*
 * Forwards each automaton animation event one-to-one to the Automata set through AssignAutomata.
 * The events cover being called out, the attack clip's start, fire and end, being called back, and
 * special actions by index. AssignAutomata must run before any clip fires, because
 * RelativeAutomata is hidden from the inspector and every handler calls it directly.
 */
using UnityEngine;

public class AutomataAnimEvent : MonoBehaviour
{
    [HideInInspector]
    public Automata RelativeAutomata;

    public void AssignAutomata(Automata am)
    {
        RelativeAutomata = am;
    }

    //呼唤开始
    public void OnCalledOutStart()
    {
        RelativeAutomata.OnCalledOutStart();
    }

    //呼唤结束
    public void OnCalledOutEnd()
    {
        RelativeAutomata.OnCalledOutEnd();
    }

    //攻击动画开始
    public void OnAtkAnimStart()
    {
        RelativeAutomata.OnAtkAnimStart();
    }

    //执行攻击
    public void ExcuteFire()
    {
        RelativeAutomata.ExecuteAtk();
    }

    //攻击动画结束
    public void OnAtkAnimEnd()
    {
        RelativeAutomata.OnAtkAnimEnd();
    }

    //时间结束开始
    public void OnCalledBackStart()
    {
        RelativeAutomata.OnCalledBackStart();
    }

    //结束返回
    public void OnCalledBackEnd()
    {
        RelativeAutomata.OnCalledBackEnd();
    }

    //执行特殊技能
    public void OnCallSpecialAction(int actionIndex)
    {
        RelativeAutomata.OnCallSpecialAction(actionIndex);
    }
}
