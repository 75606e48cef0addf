/*
 * Holds the three currency balances and works out gear and talent prices from Inspector tunables.
 * Price methods look up a record for the ID, either in MetalMindGameManager or in the talent pool
 * manager, and take a quality level from it. They scale a base amount by that level and, for gear,
 * multiply by a type factor chosen by EID / 10000. GetCurrency caps a balance at its limit,
 * CostCurrency floors it at zero, and both then call UpdateCurrencyUI. That method pushes the
 * numbers into UIManager texts and refreshes merchant, shield and talent cost displays. Awake must
 * publish CurrencyMngIns before other components call in, and Start needs
 * MetalMindGameManager.GMInstance already set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;


public class CurrencyMng : MonoBehaviour
{
    #region//货币种类
    public enum TypeOfCurrency
    {
        //合成金属
        SyntheticMetal,
        //机密数据
        SecrectData,
        //墨索尼之印（增援新加入框架）
        HammondEmblem
    } 
    #endregion

    public static CurrencyMng CurrencyMngIns;//实例化
    
    //合成金属数量
    public int SynMetalNum = 0;
    //合成金属数量上限
    [HideInInspector]
    public int SynMetalMaxLim = 999999;
    //机密数据数量
    public int SecDataNum = 0;
    //机密数据数量上限
    [HideInInspector]
    public int SecDataMaxNum = 99999;
    //墨索尼之印数量
    public int HammondEmblemNum = 0;
    //墨索尼之印数量上限
    [HideInInspector]
    public int HammondEmblemMaxNum = 99999;

    //货币堆预制体（ColHeap_Prefab）
    [Tooltip("")]
    public GameObject CurrencyHeapPre;
    //交互对象对象池
    protected PathologicalGames.SpawnPool InteractObjPool;

    //----------------
    [Header("装备价格相关")]
    //基础价格
    [Tooltip("基础价格（以1级品质为基础）")]
    public int BaseSMAmount = 100;
    //不同品质的比率
    [Tooltip("每档品质提升的价格比率")]
    public float PerQuaLvIncRate_Gear = 0.5f;

    //价格浮动范围
    [Tooltip("下浮动百分比")]
    public float LowerRandomRate = 0.85f;
    [Tooltip("上浮动百分比")]
    public float UpperRandomRate = 1.15f;

    //武器类价格参数
    [Tooltip("武器类价格参数")]
    public float WeaponParam = 1f;
    //装甲类价格参数
    [Tooltip("装甲类价格参数")]
    public float ArmorParam = 1.3f;
    //引擎类价格参数
    [Tooltip("引擎类价格参数")]
    public float EngineParam = 1.2f;
    //核心类价格参数
    [Tooltip("核心类价格参数")]
    public float CoreParam = 0.8f;

    //------
    //装备分解 转化成合成金属的系数（按价格的比率）
    [Tooltip("装备分解 转化成合成金属的系数（按价格的比率）")]
    public float GearConvertToSMParam = 0.3f;
    //装备分解 转化成机密数据的系数
    [Tooltip("装备分解，转化成机密数据的系数(按每级品质)")]
    public float GearConvertToSDEachQuaLv = 6;

    /// <summary>
    /// Reused buffer returned by GetGearRecyclePrice: index 0 is synthetic metal and index 1 is
    /// secret data. Each call overwrites it, so a caller that keeps the returned array sees it
    /// change on the next call.
    /// </summary>
    protected int[] m_GearRecycleCurrencyArray = new int[2];

    //-----
    //刷新道具基础价格
    [HideInInspector]
    public int RefreshGearBasePrice = 40;

    //----------------
    [Header("被动价格相关")]
    //基础价格
    [Tooltip("基础价格")]
    public int BaseSDAmount = 8;
    //不同品质的比率
    [Tooltip("每档品质提升的比率")]
    public float PerQuaLvIncRate_Talent = 0.5f;

    //被动升级价格系数
    [Tooltip("天赋升级价格 系数")]
    public float TalentUpgradeParam = 0.4f;

    //芯片出售价格系数
    [Tooltip("出售芯片价格系数(原价的倍率)")]
    public float ChipSellParam = 1;

    [Header("解锁价格相关")]
    //解锁装备价格
    [Tooltip("解锁装备 每个品质等级的价格")]
    public int UnlockGearPerQualPrice = 2;

    //解锁被动价格
    [Tooltip("解锁天赋 每个品质等级的价格")]
    public int UnlockTalentPerQualPrice = 1;


    #region//销毁与初始化
    private void Awake()
    {
        CurrencyMngIns = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The pool reference comes from the game manager, so MetalMindGameManager.GMInstance must
        // be assigned before this Start runs.
        InteractObjPool = MetalMindGameManager.GMInstance.InteractObjPool;

        // Shows the starting balances at once; UpdateCurrencyUI also needs the UIManager,
        // LootManager and MachineLabUI instances to be ready.
        UpdateCurrencyUI();
    }
    #endregion

    #region//价格 设置 （装备）
    /// <summary>
    /// 获取装备的商店出售价格
    /// </summary>
    /// <param name="EID"></param>
    /// <returns></returns>
    public int GetGearShopPrice(int EID)
    {
        // An ID of 0 means no gear and costs nothing, and no record lookup is made.
        if (EID == 0) {
            //未记录价格，可能是空装备
            return 0;
        }
        //EID的首位代表类型（1武2装3引4核）
        string[] accessArr = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        int gearQuaLv = 1;
        // A missing record leaves quality at 1; a present record must hold an integer in field 4
        // or int.Parse throws.
        if (accessArr != null) { gearQuaLv = int.Parse(accessArr[4]); }
        // Quality 0 would give index -1 and a price of 100 × (1 − 0.5) = 50, so the block below
        // clamps it to the quality-1 price.
        int indexOfQualMul = gearQuaLv - 1;
        //虽然含有0级品质，但是仍然按一级品质来计算
        if (gearQuaLv == 0) {
            gearQuaLv = 1;
            indexOfQualMul = 0;
        }

        //该装备的基础价格
        float basePrice = BaseSMAmount * (1 + PerQuaLvIncRate_Gear * indexOfQualMul);
        
        //根据装备类型，乘上对应的系数
        switch (EID / 10000) {
            // The type factor comes from integer division, e.g. 20345 / 10000 = 2 picks
            // ArmorParam; any other quotient keeps the untyped price. Example: a quality-3 armor
            // costs 100 × (1 + 0.5 × 2) × 1.3 = 260.
            case 1: basePrice *= WeaponParam; break;
            case 2: basePrice *= ArmorParam; break;
            case 3: basePrice *= EngineParam; break;
            case 4: basePrice *= CoreParam; break;
            default:
                break;
        }
        //价格浮动幅度 因子
        float randomParam = UnityEngine.Random.Range(LowerRandomRate, UpperRandomRate);

        // With the default 0.85 to 1.15 range, 260 becomes roughly 221 to 299, and the cast
        // truncates the fraction. Each call draws a new factor, so repeated calls for one EID can
        // differ.
        int finalPrice = (int)(basePrice * randomParam);

        return finalPrice;
    }

    public int GetGearRefreshPrice(Equipment.EquipmentType type) {
        // Any type not matched below keeps the unscaled base.
        int finalPrice = RefreshGearBasePrice;
        switch (type) {
            case Equipment.EquipmentType.Weapon:
                // Rounded to nearest: weapon 40 × 1 = 40, armor 40 × 1.3 = 52, engine 48, core 32.
                finalPrice = Mathf.RoundToInt(RefreshGearBasePrice * WeaponParam); break;
            case Equipment.EquipmentType.Armor:
                finalPrice = Mathf.RoundToInt(RefreshGearBasePrice * ArmorParam) ; break;
            case Equipment.EquipmentType.Engine:
                finalPrice = Mathf.RoundToInt(RefreshGearBasePrice * EngineParam); break;
            case Equipment.EquipmentType.Core:
                finalPrice = Mathf.RoundToInt(RefreshGearBasePrice * CoreParam); break;
        }
        return finalPrice;
    }

    public int[] GetGearRecyclePrice(int EID) {
        // Both slots are zeroed first, so an ID of 0 returns zeros rather than the previous call's
        // values.
        m_GearRecycleCurrencyArray[0] = 0;
        m_GearRecycleCurrencyArray[1] = 0;
        if (EID == 0) {
            //记录为空
            return m_GearRecycleCurrencyArray;
        }
        // Quality and base price are derived exactly as in GetGearShopPrice, but no random factor
        // is applied.
        string[] accessArr = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        int gearQuaLv = 1;
        if (accessArr != null) { gearQuaLv = int.Parse(accessArr[4]); }
        int indexOfQualMul = gearQuaLv - 1;
        //虽然含有0级品质，但是仍然按一级品质来计算
        if (gearQuaLv == 0) {
            gearQuaLv = 1;
            indexOfQualMul = 0;
        }

        //该装备的基础价格
        float basePrice = BaseSMAmount * (1 + PerQuaLvIncRate_Gear * indexOfQualMul);

        //根据装备类型，乘上对应的系数
        switch (EID / 10000) {
            case 1: basePrice *= WeaponParam; break;
            case 2: basePrice *= ArmorParam; break;
            case 3: basePrice *= EngineParam; break;
            case 4: basePrice *= CoreParam; break;
            default:
                break;
        }
        // Example: a quality-3 weapon has base 200, giving 200 × 0.3 = 60 metal and 3 × 6 = 18
        // data. A quality-0 weapon counts as quality 1, giving 30 metal and 6 data.
        m_GearRecycleCurrencyArray[0] = (int)(basePrice * GearConvertToSMParam);
        m_GearRecycleCurrencyArray[1] = (int)(gearQuaLv * GearConvertToSDEachQuaLv);
        return m_GearRecycleCurrencyArray;
    }
    #endregion//价格 设置

    #region//价格 设置 （天赋）
    /// <summary>
    /// Talent prices have no type factor, and field 3 of the talent record holds quality. Example:
    /// quality 3 gives 8 × (1 + 0.5 × 2) = 16, while quality 0 or a missing record gives 8.
    /// </summary>
    public int GetPAbInstallPrice(int PAbID,bool needFloat) {
        if (PAbID == 0) {
            //未记录价格，可能是空装备
            return 0;
        }
        //进行价格计算
        string[] accessArr = MachineLabUI.Instance.TalentPoolManager.GetTalentPointDataByID(PAbID);
        int PAbQuaLv = 1;
        if (accessArr != null) { PAbQuaLv = int.Parse(accessArr[3]); }
        int indexOfQualMul = PAbQuaLv - 1;
        //虽然含有0级品质，但是仍然按一级品质来计算
        if (PAbQuaLv == 0) {
            PAbQuaLv = 1;
            indexOfQualMul = 0;
        }

        //该天赋最终的价格（不统一除以10了！因为除以10后价格变化比例过大，不好平衡混搭两类价格）
        float finalPrice = BaseSDAmount * (1 + PerQuaLvIncRate_Talent * indexOfQualMul);
        
        return (int)finalPrice;
    }
    /// <summary>
    /// Upgrade cost is a fraction of the install price, truncated twice: quality 3 gives 16 × 0.4 =
    /// 6.4 → 6, and quality 1 gives 8 × 0.4 = 3.2 → 3.
    /// </summary>
    public int GetPAbUpdatePrice(int PAbID, bool needFloat) {
        if (PAbID == 0) {
            //未记录价格，可能是空装备
            return 0;
        }
        //安装价格的一个比率
        float finalPrice = GetPAbInstallPrice(PAbID,false) * TalentUpgradeParam;
        
        return (int)finalPrice;
    }

    /// <summary>
    /// Sums GetChipSellPrice over the list; an empty list yields 0, and a null list throws in
    /// foreach.
    /// </summary>
    public int GetAListChipSellPrice(List<int> PAbID) {
        int finalPrice = 0;
        foreach (var item in PAbID) {
            finalPrice += GetChipSellPrice(item);
        }
        return finalPrice;
    }

    /// <summary>
    /// With ChipSellParam 1 the sell price equals the install price, e.g. 16 for quality 3; an ID
    /// of 0 yields 0 through GetPAbInstallPrice.
    /// </summary>
    public int GetChipSellPrice(int PAbID) {
        int finalPrice =(int) (GetPAbInstallPrice(PAbID, false) * ChipSellParam);
        return finalPrice;
    }
    #endregion

    #region//价格 解锁价格相关
    /// <summary>
    /// Unlock cost is linear in quality with no base amount, UnlockGearPerQualPrice × quality.
    /// Quality 4 costs 8, and quality 0 is charged as 1, i.e. 2.
    /// </summary>
    public int GetGearUnlockPrice(int EID) {
        if (EID == 0) {
            //未记录价格，可能是空装备
            return 0;
        }
        string[] accessArr = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        int gearQuaLv = 1;
        if (accessArr != null) { gearQuaLv = int.Parse(accessArr[4]); }
        //虽然含有0级品质，但是仍然按一级品质来计算
        if (gearQuaLv == 0) {
            gearQuaLv = 1;
        }
        //每解锁一份装备 价格相关
        int finalPrice = (int)(UnlockGearPerQualPrice * gearQuaLv);
        return finalPrice;
    }

    /// <summary>
    /// Same rule for talents with field 3 as quality at 1 per level, so quality 5 costs 5.
    /// </summary>
    public int GetTalentUnlockPrice(int PAbID) {
        if (PAbID == 0) {
            //未记录价格，可能是空天赋
            return 0;
        }
        string[] accessArr = MachineLabUI.Instance.TalentPoolManager.GetTalentPointDataByID(PAbID);
        int PAbQuaLv = 1;
        if (accessArr != null) { PAbQuaLv = int.Parse(accessArr[3]); }
        //虽然含有0级品质，但是仍然按一级品质来计算
        if (PAbQuaLv == 0) {
            PAbQuaLv = 1;
        }
        //每解锁一份天赋 价格相关
        int finalPrice = (int)(UnlockTalentPerQualPrice * PAbQuaLv);
        return finalPrice;
    }
    #endregion

    //------------------------------------
    #region//货币数量增减
    /// <summary>
    /// 判断 是否足够货币
    /// </summary>
    /// <returns></returns>
    public bool CheckHasEnoughCurreny(TypeOfCurrency type,int targetNum) {
        // An out-of-range type leaves currentNum at 0, so only a targetNum of 0 or less passes.
        int currentNum = 0;
        switch (type) {
            case TypeOfCurrency.SyntheticMetal: currentNum = SynMetalNum; break;
            case TypeOfCurrency.SecrectData: currentNum = SecDataNum; break;
            case TypeOfCurrency.HammondEmblem: currentNum = HammondEmblemNum; break;
            default:
                break;
        }
        // The test is inclusive: a balance of 50 against a price of 50 is enough.
        if (currentNum >= targetNum) {
            return true;
        }else {
            return false;
        }
    }

    /// <summary>
    /// 得到货币并更新UI
    /// </summary>
    public void GetCurrency(TypeOfCurrency type,int num) {
        // Writes through the static CurrencyMngIns rather than this, so it changes the registered
        // instance. Gains past the cap are dropped, e.g. 999990 + 20 metal stores 999999.
        switch (type) {
            case TypeOfCurrency.SyntheticMetal:
                CurrencyMngIns.SynMetalNum += num;
                if (CurrencyMngIns.SynMetalNum > CurrencyMngIns.SynMetalMaxLim) {
                    CurrencyMngIns.SynMetalNum = CurrencyMngIns.SynMetalMaxLim;
                } break;
            case TypeOfCurrency.SecrectData:
                CurrencyMngIns.SecDataNum += num;
                if (CurrencyMngIns.SecDataNum > CurrencyMngIns.SecDataMaxNum) {
                    CurrencyMngIns.SecDataNum = CurrencyMngIns.SecDataMaxNum;
                } break;
            case TypeOfCurrency.HammondEmblem:
                CurrencyMngIns.HammondEmblemNum += num;
                if (CurrencyMngIns.HammondEmblemNum > CurrencyMngIns.HammondEmblemMaxNum) {
                    CurrencyMngIns.HammondEmblemNum = CurrencyMngIns.HammondEmblemMaxNum;
                } break;
        }

        CurrencyMngIns.UpdateCurrencyUI();
    }
    
    /// <summary>
    /// 消费货币并更新UI
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void CostCurrency(TypeOfCurrency type, int num) {
        // Spending more than the balance is not refused here; the balance drops to 0 (30 − 50
        // gives 0), so any affordability test belongs to the caller via CheckHasEnoughCurreny.
        switch (type) {
            case TypeOfCurrency.SyntheticMetal: 
                if (CurrencyMngIns.SynMetalNum - num >= 0) {
                    CurrencyMngIns.SynMetalNum -= num;
                } else {
                    CurrencyMngIns.SynMetalNum = 0;
                } break;
            case TypeOfCurrency.SecrectData:
                if (CurrencyMngIns.SecDataNum - num >= 0) {
                    CurrencyMngIns.SecDataNum -= num;
                } else {
                    CurrencyMngIns.SecDataNum = 0;
                }
                break;
            case TypeOfCurrency.HammondEmblem:
                // Subtracts first and then floors at 0, which gives the same result as the other
                // two branches.
                CurrencyMngIns.HammondEmblemNum -= num;
                CurrencyMngIns.HammondEmblemNum = CurrencyMngIns.HammondEmblemNum >=0 ? CurrencyMngIns.HammondEmblemNum : 0;
                break;
        }

        CurrencyMngIns.UpdateCurrencyUI();
    }

    /// <summary>
    /// 更新UI
    /// </summary>
    public void UpdateCurrencyUI()
    {
        // Needs UIManager.UIMInstance with both texts assigned; the third text is optional and is
        // skipped when unassigned. Besides the texts, it recolors merchant goods while the
        // merchant is open and refreshes shield action and talent cost displays, so a balance
        // change made through GetCurrency or CostCurrency reaches them all.
        UIManager.UIMInstance.SyntheticMetal.text = SynMetalNum.ToString();
        UIManager.UIMInstance.SecrectData.text = SecDataNum.ToString();
        if (UIManager.UIMInstance.MrX) {
            UIManager.UIMInstance.MrX.text = HammondEmblemNum.ToString();
        }
        //更新 交易菜单中 适用于当前价格的时自动变色项
        if (LootManager.LootMngIns.IsMerchantOpened) {
            //如果已经开启了 商人交易菜单
            //更新 单个商品菜单的颜色
            for (int i = 0; i < LootManager.LootMngIns.LootInfoMng.CurrentELootList.Count; i++) {
                (LootManager.LootMngIns.LootInfoMng.CurrentELootList[i] as EGoodsButton).UpdatePriceColor();
            }
            //判断 回收刷新上按钮的状态
            LootManager.LootMngIns.LootInfoMng.GoodsSellPanelScript.CheckAllRefreshButtonShow();
        }
        //更新护盾功能栏颜色
        UIManager.UIMInstance.ShieldActPanel.GetComponent<ShieldActionManager>().AdjustActionAvailable();
        //更新职业天赋栏颜色
        MachineLabUI.Instance.TalentPoolManager.UpdateAllFixedPAbCostText();
        //战斗结算阶段 替换一个随机天赋
        MachineLabUI.Instance.TalentPoolManager.UpdateRandomPAbCostTip();
    } 
    #endregion

    #region//货币相关
    //在游戏进行失败结算后，重置所有货币
    public void ResetCurrencyAfterPlayFail() {
        // Only metal and data are zeroed; HammondEmblemNum keeps its value after a failed run.
        SynMetalNum = 0;
        SecDataNum = 0;
        //只对 货币数量 进行初始化，持久化数据模块已清空
        CurrencyMngIns.UpdateCurrencyUI();
	}
    #endregion
}
