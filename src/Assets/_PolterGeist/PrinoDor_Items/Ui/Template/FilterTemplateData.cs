/*
 * Holds one preset mech build set in the Inspector: an equipment ID for each slot, passive ability
 * IDs and extra passive ability prefabs. ConvertMyFilter equips the parts and adds the abilities
 * to the player through the game manager. Prefab-based extras are reported to the owning
 * FilterTemplateMng so it can remove them when another preset is applied, which means InitRelation
 * must run before ConvertMyFilter.
 */
using System.Collections.Generic;
using UnityEngine;


public class FilterTemplateData : MonoBehaviour
{
    //实现机体设定模板的GM设定
    #region 装备部分

    ///<summary>护甲装备名字ID</summary>
    public int ArmorName;

    ///<summary>引擎装备名字ID</summary>
    public int EngineName;

    ///<summary>核心装备名字ID</summary>
    public int CoreName;

    ///<summary>武器1名字ID</summary>
    public int Weapon01Name;

    ///<summary>武器1类型</summary>
    public string Weapon01Type;

    ///<summary>武器2名字</summary>
    public int Weapon02Name;

    ///<summary>武器2类型</summary>
    public string Weapon02Type;

    #endregion

    #region 被动技能设置部分

    public List<int> PAbIDList;

    /// <summary>
    /// Each prefab is added separately and reported to MyMng; abilities from PAbIDList are not
    /// tracked this way.
    /// </summary>
    public List<GameObject> ExtraPAbPreList;

    #endregion

    protected FilterTemplateMng MyMng;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }


    //传入FilterTemplateMng，后续在某些情况下其他脚本能调用FilterTemplateMng的方法
    public void InitRelation(FilterTemplateMng mng)
    {
        MyMng = mng;
    }


    //把读取到的数据转换成玩家机甲身上的状态
    public void ConvertMyFilter()
    {
        MetalMindGameManager.GMInstance.GenerateAndEquipE(Weapon01Name, Weapon02Name, ArmorName, EngineName, CoreName);

        MetalMindGameManager.GMInstance.AddTemplatePAbByID(PAbIDList);

        AddExtraPAb(); //在一些带有后置监听事件的特殊PAb被动技能进行添加操作时，务必使用AddTargetPAbByPrefab这个生成PAb的方法，生成后把生成的Pab拿到FilterTemplateMng里面让Mng通过监听事件做添加操作，绝对不能在FilterTemplateData里面调用MetalMindGameManager.GMInstance.AddTargetPAbByID等方法添加，否则会无法管理
    }

    /// <summary>
    /// Each ability is reported right after it is created, so the manager can later end and detach
    /// every one.
    /// </summary>
    protected void AddExtraPAb()
    {
        for (int i = 0; i < ExtraPAbPreList.Count; i++)
        {
            var ExtraPAb = MetalMindGameManager.GMInstance.AddTargetPAbByPrefab(ExtraPAbPreList[i]);

            MyMng.AfterAddExtraPAb(ExtraPAb);
        }
    }
}
