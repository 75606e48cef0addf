/*
 * Turns Unity pointer callbacks into parameterless C# events, split by button for click, down and
 * up. Pointer id -1 (left mouse) raises the confirm events and -2 (right mouse) the cancel events.
 * Other ids, such as middle mouse or touches, raise no button event. Enter and exit fire for any
 * pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIEventListener : MonoBehaviour,
    IPointerClickHandler,
    IPointerEnterHandler,
    IPointerExitHandler,
    IPointerDownHandler,
    IPointerUpHandler
{
    /// <summary>
    /// One signature for every event here; subscribers receive no pointer data.
    /// </summary>
    public delegate void UIEventProxy();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Blocks only click events; down, up, enter and exit still fire while this is false.
    /// </summary>
    [HideInInspector]
    public bool ClickPermit = true;

    public event UIEventProxy OnPConfirmButtonClick;

    public event UIEventProxy OnPCancelButtonClick;

    public event UIEventProxy OnPEnter;

    public event UIEventProxy OnPExit;

    public event UIEventProxy OnPConfirmButtonDown;

    public event UIEventProxy OnPConfirmButtonUp;

    public event UIEventProxy OnPCancelButtonDown;

    public event UIEventProxy OnPCancelButtonUp;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ClickPermit == false)
        {
            return;
        }
        if (eventData.pointerId == -1)
        {
            // Each event is checked for null because an event with no subscribers is null, and
            // invoking it would throw.
            if (OnPConfirmButtonClick != null)
            {
                OnPConfirmButtonClick();
            }
        }
        else if (eventData.pointerId == -2)
        {
            if (OnPCancelButtonClick != null)
            {
                OnPCancelButtonClick();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (OnPEnter != null)
        {
            OnPEnter();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (OnPExit != null)
        {
            OnPExit();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        //左键是-1右键是-2
        if (eventData.pointerId == -1)
        {
            if (OnPConfirmButtonDown != null)
            {
                OnPConfirmButtonDown();
            }
        }
        else if (eventData.pointerId == -2)
        {
            if (OnPCancelButtonDown != null)
            {
                OnPCancelButtonDown();
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.pointerId == -1)
        {
            if (OnPConfirmButtonUp != null)
            {
                OnPConfirmButtonUp();
            }
        }
        else if (eventData.pointerId == -2)
        {
            if (OnPCancelButtonUp != null)
            {
                OnPCancelButtonUp();
            }
        }
    }
}
