/*
 * Forwards named moments to RelativeBox: appear end, opened and recycle go to its methods, and two
 * sound calls play box sounds at its position. RelativeBox must be set before any of them is
 * called.
 */
using UnityEngine;
using UnityEngine.Events;

public class LootBoxAnimEvent : MonoBehaviour
{
    [Tooltip("")]
    public RoomLootBox RelativeBox;

    public void OnAppearEnd()
    {
        RelativeBox.OnAppearEnd();
    }
    public void OnExactlyOpened()
    {
        RelativeBox.OnBoxOpened();
    }

    public void RecycleBox()
    {
        RelativeBox.OnRecycled();
    }

    public void PlaySEOpen()
    {
        AudioManager.AudioMngIns.PlayLootBoxOpenSE(RelativeBox.transform.position);
    }

    public void PlaySEBoxRecycle()
    {
        AudioManager.AudioMngIns.PlayLootBoxRecycleSE(RelativeBox.transform.position);
    }
}
