/*
 * Base component for range effects. Each of its three init methods records one owner (an avatar,
 * an equipment or an automaton) and fetches the game manager's effect pool, while the trigger and
 * disable hooks are empty virtuals for subclasses to fill.
 */
using UnityEngine;

public class BasicRangeEffect : MonoBehaviour
{
    protected BasicAvatar RelativeAva;
    protected Equipment RelativeEquipment;
    protected Automata RelativeAutomata;
    protected PathologicalGames.SpawnPool m_EffectPool;

    /// <summary>
    /// Only the field for the chosen owner is set here; the other two owner fields are left as they
    /// were.
    /// </summary>
    public virtual void InitDataByAva(BasicAvatar ava)
    {
        RelativeAva = ava;
        m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;
    }

    public virtual void InitDataByEquipment(Equipment e)
    {
        RelativeEquipment = e;
        m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;
    }

    /// <summary>
    /// 初始化数据by自动机的方法
    /// </summary>
    /// <param name="am"></param>
    public virtual void InitDataByAm(Automata am)
    {
        RelativeAutomata = am;
        m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;
    }


    protected virtual void OnTriggerEnter(Collider other)
    {

    }

    protected virtual void OnTriggerExit(Collider other)
    {

    }

    public virtual void OnDisableSelf()
    {

    }
}
