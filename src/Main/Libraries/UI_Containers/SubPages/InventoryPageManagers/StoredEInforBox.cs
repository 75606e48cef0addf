/*
 * Adds an icon to the equipment info box: after the base fills the data and the icon path, it
 * loads a sprite from Resources and shows it, or disables the image when none loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoredEInforBox : ScanInfoEBox
{
    #region Basic Setting

    public Text ENameBox;
    public Image EImage;

    #endregion

    #region Basic Calls

    #endregion

    #region Outer Use
    public override void AssignRelativeData(int EID)
    {
        Debug.Log("assign data");

        base.AssignRelativeData(EID);

        Sprite tempS = Resources.Load<Sprite>(m_ICONPath);

        if (tempS)
        {
            Debug.Log(m_ICONPath);
            EImage.enabled = true;
            EImage.sprite = tempS;
        }
        else
        {
            EImage.enabled = false;
        }
    }
    #endregion
}
