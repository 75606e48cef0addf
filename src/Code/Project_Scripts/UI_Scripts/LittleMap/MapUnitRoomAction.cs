/*
 * Pointer handlers for a minimap room. Each one checks the game state and then does nothing else.
 * Implementing IPointerDownHandler still matters to Unity's EventSystem, because a press on this
 * object is taken by this handler and is not passed up to a parent's OnPointerDown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapUnitRoomAction : MonoBehaviour,
    IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    //本体
    protected RectTransform MyRect;


    void Start()
    {
        MyRect = GetComponent<RectTransform>();
    }



    // Update is called once per frame
    void Update()
    {

    }



    public void OnPointerDown(PointerEventData eventData)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) return;

    }
}
