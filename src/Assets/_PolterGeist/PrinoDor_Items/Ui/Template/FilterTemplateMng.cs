/*
 * Applies one of several preset builds to the player and tracks the extra passive abilities those
 * presets add. Start links every preset to this manager. UpdateFilterTemplate ends and detaches
 * the abilities recorded from the previous preset before applying the chosen one, which records
 * its new extras back here. Entering and leaving the interface shows or hides this object and
 * turns the main camera's follow off and back on for the given machine.
 */
using System.Collections.Generic;
using UnityEngine;

public class FilterTemplateMng : MonoBehaviour
{
    //用于管理FilterTemplateData的挂载
    public List<FilterTemplateData> TemplateDataList;

    [HideInInspector]
    public GameObject MyMachine;

    //用于管理由FilterTemplateData添加且无法直接被重置的被动技能
    public List<BasicPassiveAbility> AddedExtraPAbList = new List<BasicPassiveAbility>();


    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < TemplateDataList.Count; i++)
        {
            TemplateDataList[i].InitRelation(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    //按下Ui按键更新设定模板（传入的index从0开始）
    public void UpdateFilterTemplate(int index)
    {
        // Index is 0-based: with 3 presets, index 3 gives 4 > 3 and is ignored.
        if (index + 1 > TemplateDataList.Count)
        {
            return;
        }
        else //先让该结算的状态归零，然后实装设定模板的SO
        {
            //先结算掉由FilterTemplateData导致添加的被动技能
            for (int i = 0; i < AddedExtraPAbList.Count; i++)
            {
                // Each ability is ended, then detached; the list is cleared after the loop so
                // iteration is not disturbed.
                AddedExtraPAbList[i].TotalFailureAbility();
                AddedExtraPAbList[i].DetachFromOwner();
            }

            AddedExtraPAbList.Clear();


            //再进行实装操作
            TemplateDataList[index].ConvertMyFilter();
        }
    }

    //在添加完AddedExtraPAbList中的被动技能后马上添加进AddedExtraPAbList里面去管理
    public void AfterAddExtraPAb(BasicPassiveAbility pab)
    {
        AddedExtraPAbList.Add(pab);
    }

    //获取模板设定的UI就绪开始交互
    public void OnEnterTemplateInterface(GameObject machine)
    {
        this.gameObject.SetActive(true);


        // Kept for ExitTemplateInterface, which passes it back to the player and the camera.
        MyMachine = machine;
        MetalMindGameManager.GMInstance.MainCamControl.ToggleCamFollow(false, machine);
    }

    //退出模板设定
    public void ExitTemplateInterface()
    {
        this.gameObject.SetActive(false);

        //调用Player的ExitEquipmentActionMode方法
        MetalMindGameManager.PlayerSc.ExitEquipmentActionMode(MyMachine.gameObject);

        
        MetalMindGameManager.GMInstance.MainCamControl.ToggleCamFollow(true, MyMachine);
    }
}
