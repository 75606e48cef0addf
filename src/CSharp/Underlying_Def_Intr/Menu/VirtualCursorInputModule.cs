/*
 * Feeds Unity UI events from a virtual cursor instead of the mouse. Each Process call reads the
 * cursor's screen position, raycasts the UI and sends enter and exit through ProcessMove. It then
 * turns the confirm and cancel input buttons into click, down and up events with pointer ids -1
 * and -2. LastProcessAct carries the previous call's action, so a held button that stops being
 * handled still gets a synthetic pointer-up.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VirtualCursorInputModule : PointerInputModule
{
    private Vector2 curUIScreenPos;
    private PointerEventData pointerEData;

    [HideInInspector]
    public string CurConfirmButtonName = "Fire1";
    [HideInInspector]
    public string CurCancelButtonName = "Fire2";

    public enum ActionInLastProcess
    {
        Null,
        ConfirmClick,
        CancelClick,
        ConfirmDown,
        ConfirmUp,
        CancelDown,
        CancelUp
    }

    protected ActionInLastProcess LastProcessAct ;

    protected override void Start()
    {
        base.Start();
        // The out call replaces this object with the base module's stored data for id 0, created
        // if absent. That one instance is reused for both buttons.
        pointerEData = new PointerEventData(eventSystem);
        GetPointerData(0, out pointerEData, true);
    }

    public override void Process()
    {
        // With no cursor object there is no UI input at all this frame.
        if(VirtualCursorManager.VCursorMngIns.VirtualCursorObj == null)
        {
            return;
        }
        Vector3 virCusScrPos = VirtualCursorManager.VCursorMngIns.GetCurrentCursorScreenPos();
        curUIScreenPos.x = virCusScrPos.x;
        curUIScreenPos.y = virCusScrPos.y;
        pointerEData.position = curUIScreenPos;

        eventSystem.RaycastAll(pointerEData, m_RaycastResultCache);
        var curCursorRaycast = FindFirstRaycast(m_RaycastResultCache);
        pointerEData.pointerCurrentRaycast = curCursorRaycast;
        ProcessMove(pointerEData);

        // The checks are ordered so the first press frame sends pointerClick rather than
        // pointerDown. Later held frames send pointerDown every frame, and confirm wins over
        // cancel when both are active.
        pointerEData.clickCount = 0;
        if (Input.GetButtonDown(CurConfirmButtonName))
        {
            CheckLastActionAndExeButtonUp(ActionInLastProcess.ConfirmClick, curCursorRaycast);
            LastProcessAct = ActionInLastProcess.ConfirmClick;
            ActionHandle(curCursorRaycast, ExecuteEvents.pointerClickHandler,-1);
        }
        else if (Input.GetButtonDown(CurCancelButtonName))
        {
            CheckLastActionAndExeButtonUp(ActionInLastProcess.CancelClick, curCursorRaycast);
            LastProcessAct = ActionInLastProcess.CancelClick;
            ActionHandle(curCursorRaycast, ExecuteEvents.pointerClickHandler, -2);
        }
        else if (Input.GetButton(CurConfirmButtonName))
        {
            CheckLastActionAndExeButtonUp(ActionInLastProcess.ConfirmDown, curCursorRaycast);
            LastProcessAct = ActionInLastProcess.ConfirmDown;
            ActionHandle(curCursorRaycast, ExecuteEvents.pointerDownHandler,-1);
        }
        else if (Input.GetButtonUp(CurConfirmButtonName))
        {
            LastProcessAct = ActionInLastProcess.ConfirmUp;
            ActionHandle(curCursorRaycast, ExecuteEvents.pointerUpHandler,-1);
        }
        else if (Input.GetButton(CurCancelButtonName))
        {
            CheckLastActionAndExeButtonUp(ActionInLastProcess.CancelDown, curCursorRaycast);
            LastProcessAct = ActionInLastProcess.CancelDown;
            ActionHandle(curCursorRaycast, ExecuteEvents.pointerDownHandler,-2);
        }
        else if (Input.GetButtonUp(CurCancelButtonName))
        {
            LastProcessAct = ActionInLastProcess.CancelUp;
            ActionHandle(curCursorRaycast, ExecuteEvents.pointerUpHandler,-2);
        }
        else
        {
            // With no button active, the press fields are cleared so a stale target is not reused.
            LastProcessAct = ActionInLastProcess.Null;
            pointerEData.clickCount = 0;
            pointerEData.eligibleForClick = false;
            pointerEData.pointerPress = null;
            pointerEData.rawPointerPress = null;
        }
    }

    /// <summary>
    /// Fills the press data. When the raycast hit anything, it runs the handler on the hit object
    /// or its nearest ancestor implementing it, and that object becomes pointerPress (null if
    /// none).
    /// </summary>
    private void ActionHandle<T>(RaycastResult rayResult, ExecuteEvents.EventFunction<T> callbackFunction,int pointerID) where T : IEventSystemHandler
    {
        pointerEData.pressPosition = curUIScreenPos;
        pointerEData.clickTime = Time.unscaledTime;
        pointerEData.pointerPressRaycast = rayResult;
        pointerEData.pointerId = pointerID;
        pointerEData.clickCount = 1;
        pointerEData.eligibleForClick = true;
        if (m_RaycastResultCache.Count > 0)
        {
            pointerEData.selectedObject = rayResult.gameObject;
            pointerEData.pointerPress = ExecuteEvents.ExecuteHierarchy(rayResult.gameObject, pointerEData, callbackFunction);
            pointerEData.rawPointerPress = rayResult.gameObject;
        }
        else
        {
            pointerEData.selectedObject = null;
            pointerEData.pointerPress = null;
            pointerEData.rawPointerPress = null;
        }
    }

    /// <summary>
    /// Example: confirm was held last call (ConfirmDown) and cancel is pressed now (CancelClick). A
    /// pointerUp with id -1 first goes to the object under the cursor now, not necessarily the one
    /// pressed. Release frames skip this and send their up event directly.
    /// </summary>
    protected void CheckLastActionAndExeButtonUp(ActionInLastProcess ActThisTime,RaycastResult rayResult)
    {
        switch (LastProcessAct)
        {
            case ActionInLastProcess.ConfirmDown:
                if (ActThisTime != ActionInLastProcess.ConfirmDown)
                {
                    ActionHandle(rayResult, ExecuteEvents.pointerUpHandler,-1);
                }
                break;
            case ActionInLastProcess.CancelDown:
                if (ActThisTime != ActionInLastProcess.CancelDown)
                {
                    ActionHandle(rayResult, ExecuteEvents.pointerUpHandler,-2);
                }
                break;
        }
    }
}
