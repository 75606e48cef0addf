/*
 * Forwards the end of a UI effect animation to its owning effect object. AssginRelativeObj must
 * link that object first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEffectAnimEvent : MonoBehaviour
{
    [HideInInspector]
    public UIEffectObj MyUIEffectObj;
    //
    public void AssginRelativeObj(UIEffectObj obj)
    {
        MyUIEffectObj = obj;
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// This runs the effect object's end-of-animation handler.
    /// </summary>
    public void OnEffectAnimEnd()
    {
        MyUIEffectObj.FuncOnAnimEnd();
    }
}
