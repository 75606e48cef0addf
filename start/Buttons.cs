using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MetalMindStart
{
    // The cursor's click on a UI button, which the input module sends when the confirm button goes down over it
    // (pointer -1: the left button). The UI is not drawn here, so the button is found by its name.
    public static class Buttons
    {
        public static bool Click(string name)
        {
            Selectable button = Object.FindObjectsOfType<Selectable>().LastOrDefault(b => b.name == name && b.isActiveAndEnabled);
            if (button == null) return false;
            ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current) { pointerId = -1 }, ExecuteEvents.pointerClickHandler);
            return true;
        }
    }
}
