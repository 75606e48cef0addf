/*
 * Detail box for one talent-pool passive ability. AssignTextBoxValue re-enables the text boxes,
 * turns the weight entry from hundredths into an extra-weight label, fills the boxes through the
 * base and hides the progress bars. ClearAllBoxInfo undoes that visible state. The cost display
 * shows either the install/upgrade cost or the unlock cost, not both at once. The two progress
 * bars are filled from absolute progress values and emptied when stopped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PAbDetailInfoBox : BasicPureInfoBoxUI
{
    [Header("天赋池被动信息框")]

    public TalentPAbPoolManager.ClassOfPAbPool PoolClass;
    #region Basic Set

    [Tooltip("安装/升级 增加的额外重量文本")]
    public Text DeltaMassText;
    [Tooltip("安装/升级 消耗货币文本")]
    public Text CostCurrencyText;
    [Tooltip("安装/升级 消耗货币图标")]
    public Image CostIcon;

    [Tooltip("")]
    public Image PAbIcon;
    #endregion

    [Header("改造解锁相关")]
    #region Basic Set

    [Tooltip("改造解锁 消耗货币文本")]
    public Text CostCurrencyText_Unlock;
    [Tooltip("改造解锁 消耗货币图标")]
    public Image CostIcon_Unlock;

    [Tooltip("安装/升级 进度条")]
    public UnityEngine.UI.Image InstallProcessBar;
    [Tooltip("卸载/降级 进度条")]
    public UnityEngine.UI.Image UninstallProcessBar;
    #endregion

    #region Basic Calls

    #endregion

    #region Outer Use
    public void InitPAbInfoBox()
    {

    }

    public override void AssignTextBoxValue(List<string> strList)
    {
        // Re-enables boxes that ClearAllBoxInfo may have disabled.
        foreach(Text tempText in TextBoxList)
        {
            tempText.enabled = true;
        }
        //重量信息 先显示，先转化 ,芯片种类例外
        if (strList.Count >= 3)
        {
            DeltaMassText.gameObject.SetActive(true);
            if (strList[2] == string.Empty)
            {
                strList[2] = "0";
            }
            else
            {
                string tempStr = (float.Parse(strList[2]) / 100f).ToString();
                strList[2] = UITextManager.ExtraWeight + ":" + tempStr;
            }
        }

        base.AssignTextBoxValue(strList);

        // Overrides the formatted weight after the base fill, so TextBoxList needs at least three
        // boxes here.
        if (PoolClass == TalentPAbPoolManager.ClassOfPAbPool.ChipPool)
        {
            TextBoxList[2].text = UITextManager.ExtraWeight + ":0";
        }

        // A new fill starts with both progress bars hidden.
        InstallProcessBar.gameObject.SetActive(false);
        UninstallProcessBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// 修改要显示的多余重量
    /// </summary>
    public void UpdateDeltaMassInfo(int deltaMass)
    {
        if (DeltaMassText == null)
            return;
        DeltaMassText.gameObject.SetActive(true);
        // For example, a deltaMass of 150 displays as ExtraWeight + ":1.5".
        string tempStr = (deltaMass / 100f).ToString();
        DeltaMassText.text = UITextManager.ExtraWeight + ":" + tempStr;
    }

    /// <summary>
    /// 修改要显示消耗的货币数量
    /// </summary>
    public void UpdateCostCurrencyInfo(int currencyNum, bool isUnlock)
    {
        // Shows one cost and hides the other. If the cost text being shown is missing, the method
        // returns at once; if the other text is missing, that side is left as it was.
        if (!isUnlock)
        {
            if (CostCurrencyText == null)
                return;
            CostCurrencyText.gameObject.SetActive(true);
            CostIcon.enabled = true;
            CostCurrencyText.text = currencyNum.ToString();

            if (CostCurrencyText_Unlock == null)
                return;
            CostCurrencyText_Unlock.gameObject.SetActive(false);
            CostIcon_Unlock.enabled = false;
        }
        else
        {
            if (CostCurrencyText_Unlock == null)
                return;
            CostCurrencyText_Unlock.gameObject.SetActive(true);
            CostIcon_Unlock.enabled = true;
            CostCurrencyText_Unlock.text = currencyNum.ToString();

            if (CostCurrencyText == null)
                return;
            CostCurrencyText.gameObject.SetActive(false);
            CostIcon.enabled = false;
        }

    }

    /// <summary>
    /// 在框体的显示图片部分显示对应图片
    /// </summary>
    public void ShowPAbIcon(Sprite iconImg)
    {
        PAbIcon.enabled = true;
        PAbIcon.sprite = iconImg;
    }
    /// <summary>
    /// 在框体的显示图片部分消除并隐去图片
    /// </summary>
    public void HidePAbIcon()
    {
        PAbIcon.enabled = false;
    }
    /// <summary>
    /// 清空和隐藏关于重量和货币的信息
    /// </summary>
    public void HideMassAndCurrencyInfo()
    {
        // Only the install/upgrade cost and the mass are hidden; the unlock cost text is not
        // touched.
        if (CostCurrencyText)
        {
            CostCurrencyText.gameObject.SetActive(false);
            CostIcon.enabled = false;
        }

        if (DeltaMassText)
        {
            DeltaMassText.gameObject.SetActive(false);
        }
    }

    public void ClearAllBoxInfo()
    {
        HideMassAndCurrencyInfo();
        HidePAbIcon();

        foreach (Text tempT in TextBoxList)
        {
            tempT.enabled = false;
        }
    }

    /// <summary>
    /// 升级或是安装时积攒进度条
    /// </summary>
    public void KeepInstallBarGrow(float processV)
    {
        if(InstallProcessBar == null)
        {
            return;
        }
        
        InstallProcessBar.gameObject.SetActive(true);

        // processV is the total progress, not an increment; values above 1 are held at 1, so 1.3
        // shows a full bar.
        InstallProcessBar.fillAmount = processV;
        if(InstallProcessBar.fillAmount > 1)
        {
            InstallProcessBar.fillAmount = 1;
        }
    }

    public void StopInstallProcess()
    {
        if (InstallProcessBar == null)
        {
            return;
        }

        InstallProcessBar.gameObject.SetActive(false);
        InstallProcessBar.fillAmount = 0;
    }

    /// <summary>
    /// 降级或是卸载时积攒进度条
    /// </summary>
    public void KeepUninstallBarGrow(float processV)
    {
        if (UninstallProcessBar == null)
        {
            return;
        }

        UninstallProcessBar.gameObject.SetActive(true);

        // Mirrors the install bar: absolute progress, held at 1.
        UninstallProcessBar.fillAmount = processV;
        if (UninstallProcessBar.fillAmount > 1)
        {
            UninstallProcessBar.fillAmount = 1;
        }
    }

    public void StopUninstallProcess()
    {
        if (UninstallProcessBar == null)
        {
            return;
        }

        UninstallProcessBar.gameObject.SetActive(false);
        UninstallProcessBar.fillAmount = 0;
    }
    #endregion

}
