/*
 * Shows rooms one at a time: each F press hides the current room and activates the next in
 * RoomList, and from the first switch on Update calls DOOrthoSize toward sizeFinal over
 * CamMoveTime seconds on every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class RoomShowCtrl : MonoBehaviour
{
    [Tooltip("摄像机")]
    public Camera Cam;
    private bool startCamMove = false;
    [Tooltip("RoomList")]
    public List<GameObject> RoomList;
    private GameObject m_curRoom;
    private int m_curIndex = 0;
    [Tooltip("")]
    public float sizeFinal = 17.5f;
    public float CamMoveTime = 5;

    void Start()
    {
        m_curRoom = RoomList[0];
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            SwitchRoom(m_curIndex + 1);
        }
        if (startCamMove)
        {
            Cam.DOOrthoSize(sizeFinal, CamMoveTime).SetEase(Ease.Linear);
        }
    }

    private void SwitchRoom(int roomIndex)
    {
        // Past the last room the press is ignored, so the sequence does not wrap around.
        if (roomIndex > RoomList.Count - 1)
        {
            return;
        }
        if (m_curRoom)
        {
            m_curRoom.SetActive(false);
        }
        m_curIndex = roomIndex;
        m_curRoom = RoomList[m_curIndex];
        RoomList[roomIndex].SetActive(true);

        startCamMove = true;
    }
}
