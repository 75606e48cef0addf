/*
 * Animation event receiver for an ER101Facility. At keyframes it lets the facility's NPC rob or
 * talk about a reward, depending on the act it decided. It also lowers the facility's sprite
 * sorting when the work or sink animation ends.
 */
using UnityEngine;

public class ER101FacilityAnimEvent : MonoBehaviour
{
    public ER101Facility MyFaciclity;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void DoRobIfDecided()
    {
        if (MyFaciclity.MyNPC.DecideActType == NPCStrangeEngineer.TypeOfDecidedAct.RobEquipment)
        {
            MyFaciclity.MyNPC.RobTheEquipment();
        }
    }

    public void OnWorkAnimCompleted()
    {
        if (MyFaciclity.MyNPC.DecideActType == NPCStrangeEngineer.TypeOfDecidedAct.GiveReward)
        {
            MyFaciclity.MyNPC.TalkAboutReward();
        }

        // Set whatever act was decided, after the reward check.
        MyFaciclity.DoorPart.sortingOrder = -1;
    }

    public void OnSinkFinished()
    {
        MyFaciclity.ToggleRenderSort(false);
        MyFaciclity.UpdateSpriteRenderSort(-1);
    }
}
