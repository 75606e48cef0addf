/*
 * Holds a UI event listener reference and offers empty virtual pointer enter and exit hooks.
 */
using UnityEngine;

public class InventoryPanel : MonoBehaviour
{
    [Tooltip("按钮操作监听组件")]
    public UIEventListener MyEventListener;

    private void Awake()
    {

    }

    public virtual void PointerEnterFunc()
    {

    }

    public virtual void PointerExitFunc()
    {

    }



}
