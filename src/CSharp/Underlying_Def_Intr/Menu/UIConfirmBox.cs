/*
 * Holds the prompt text and two buttons of a reusable confirm box; ClearAllEvent clears both
 * buttons' events between uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmBox : MonoBehaviour
{
    [Tooltip("")]
    public Text TipText;

    [Tooltip("")]
    public EventSingleButton LeftButton;

    [Tooltip("")]
    public EventSingleButton RightButton;

    public void ClearAllEvent()
    {
        LeftButton.ClearEvent();
        RightButton.ClearEvent();
    }
}
