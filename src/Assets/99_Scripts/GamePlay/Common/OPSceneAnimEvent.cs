/*
 * Forwards the opening-scene animation event to the opening manager so it can move on to the
 * second scene.
 */
using UnityEngine;

public class OPSceneAnimEvent : MonoBehaviour
{
    public OPManager OPMng;
    //
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void ReadyToEnterOPScene02()
    {
        OPMng.ReadyToEnterScene02();
    }
}
