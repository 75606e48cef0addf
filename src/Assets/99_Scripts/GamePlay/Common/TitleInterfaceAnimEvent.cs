/*
 * Relays title-screen animation events to the title manager for the logo sound, the title reveal
 * and the timing of the next gizmo shows.
 */
using UnityEngine;

public class TitleInterfaceAnimEvent : MonoBehaviour
{
    public TitleInterfaceMng MyMng;
    //
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    //
    public void PlayLogoSFX()
    {
        MyMng.PlayLogoSFX();
    }
    //
    public void ShowTitle()
    {
        MyMng.ShowTitle();
    }
    //
    public void WaitForGiz01NextShow()
    {
        MyMng.WaitForGiz01NextShow();
    }
    //
    public void WaitForGiz02NextShow()
    {
        MyMng.WaitForGiz02NextShow();
    }
}
