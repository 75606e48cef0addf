/*
 * Adds a use cost and an off-screen position marker to an underground-room portal. Linking marks
 * the portal in use straight away. In currency mode, CheckInteractCondition checks the balance and
 * ActualInteractFunc deducts it before the base interaction runs. After transport, the linked
 * room's quest starts 1.5 seconds later if that room has IfDirectStart set. Each frame while the
 * player is in the related room, a marker is shown when the portal is off camera and removed when
 * it comes back into view.
 */
using System.Collections;
using UnityEngine;


public class URPortal_Up: UnderRoomPortal
{
    public enum ConditionForUsing
    {
        Free,
        Currency,
    }

    [Tooltip("使用条件")]
    public ConditionForUsing UsingCondition;
    protected CurrencyMng.TypeOfCurrency CostCurrencyType;
    protected int CostCurrencyNum;

    protected GameObject MyPosTip; //用于到地表的提示


    public override void BuildLinkWithRelativeRoom(DungeonRoom linkedRoom)
    {
        base.BuildLinkWithRelativeRoom(linkedRoom);

        IfSetInUse = true;        
    }
    protected override void FuncAfterTransport()
    {
        base.FuncAfterTransport();
        // The quest starts from a coroutine on this component, so Unity stops it if this object is
        // deactivated during the delay.
        if (LinkedRoom.GetComponent<UnderRoom>().IfDirectStart) StartCoroutine(DelayStartQuest());
    }

    IEnumerator DelayStartQuest()
    {
        yield return new WaitForSeconds(1.5f);
        LinkedRoom.GetComponent<UnderRoom>().StartRoomQuest();
    }
    /// <summary>
    /// The stored cost is used only in Currency mode and is 0 until assigned.
    /// </summary>
    public void AssignCurrencyCost(CurrencyMng.TypeOfCurrency type,int num)
    {
        CostCurrencyType = type;
        CostCurrencyNum = num;
    }

    protected override bool CheckInteractCondition()
    {
        bool subCheck = true;
        switch (UsingCondition)
        {
            case ConditionForUsing.Free:
                break;
            case ConditionForUsing.Currency:
                subCheck = CurrencyMng.CurrencyMngIns.CheckHasEnoughCurreny(CostCurrencyType, CostCurrencyNum);
                break;
            default:
                break;
        }

        // The portal is usable only if both checks pass.
        return base.CheckInteractCondition() && subCheck;
    }

    public override void ActualInteractFunc()
    {
        if (UsingCondition == ConditionForUsing.Currency)
        {
            // Payment happens before the base interaction runs.
            CurrencyMng.CurrencyMngIns.CostCurrency(CostCurrencyType, CostCurrencyNum);
        }
        base.ActualInteractFunc();
    }

    protected override void Update()
    {
        base.Update();
        if (RelativeDungRoom.URPortal && RelativeDungRoom.CurIfPlayerInRoom)
        {
            CheckIfShowPosTip();
        }
     
    }

    public virtual void CheckIfShowPosTip()
    {
        bool ifInCamera = BattleInfoShowMng.BIMInstance.MainCamCtrl.CheckWorldPosIfInCamera(this.transform.position);
        // Requiring no current tip keeps this to at most one marker per portal.
        if (!ifInCamera && !MyPosTip)
        {
            //在镜头外，生成提示
            GameObject obj = BattleInfoShowMng.BIMInstance.SpawnGenPosTip(this.gameObject,
                IconManager.GetIconPre(IconManager.GenPosMark.PortalPosMarkUI));
            MyPosTip = MyPosTip ? MyPosTip : obj;
            if (!MyPosTip)
            {
                Debug.Log("return null");
            }
        }
        if (ifInCamera && MyPosTip)
        {
            // Marker spawn and despawn are keyed by this gameObject.
            BattleInfoShowMng.BIMInstance.DespawnGenPosTip(gameObject);

            MyPosTip = null;
        }
    }
    public override void ClosePosTip()
    {
        base.ClosePosTip();
        BattleInfoShowMng.BIMInstance.DespawnGenPosTip(this.gameObject);
        MyPosTip = null;
    }
}
