/*
 * Base animation event receiver for an effect object. InitRelative binds the effect, and each
 * event forwards to it or does nothing while no effect is bound.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class EffectAnimEvent : MonoBehaviour
{
    [HideInInspector] 
    public EffectAnimObj RelativeEffect;
    
    public virtual void InitRelative(EffectAnimObj effect)
    {
        RelativeEffect = effect;
    }

    public void OnAnimEnd()
    {
        if (RelativeEffect == null)
        {
            return;
        }
        
        RelativeEffect.DisappearSelf();
    }

    //添加一个空的动画事件方法的模板，用于某些特殊的动画事件方法触发特效对象的自定义方法
    public void NoneParaFun01()
    {
        if (RelativeEffect == null)
        {
            return;
        }

        RelativeEffect.NoneParaFun01();
    }
}
