/*
 * Currency pickup: InitCurrencyHeap stores the type and amount and shows the sprite for that type;
 * interacting adds the amount through CurrencyMng and deactivates the object.
 */
using UnityEngine;

public class CurrencyHeapLoot : InteractiveObj
{
    [Tooltip("货币种类")]
    public CurrencyMng.TypeOfCurrency CurrencyType;
    [Tooltip("货币数量")]
    public int CurrencyNum;
    [Tooltip("合成金属sp")]
    public GameObject SynMetalSprite;
    [Tooltip("机密数据sp")]
    public GameObject SecDataSprite;

    public void InitCurrencyHeap(CurrencyMng.TypeOfCurrency type, int num)
    {
        CurrencyType = type;
        CurrencyNum = num;
        // Types other than these two leave both sprites as they were.
        switch (CurrencyType)
        {
            case CurrencyMng.TypeOfCurrency.SyntheticMetal:
                SynMetalSprite.SetActive(true);
                SecDataSprite.SetActive(false);
                break;
            case CurrencyMng.TypeOfCurrency.SecrectData:
                SynMetalSprite.SetActive(false);
                SecDataSprite.SetActive(true);
                break;
            default:
                break;
        }
    }

    public override void ActualInteractFunc()
    {
        base.ActualInteractFunc();
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyType, CurrencyNum);
        gameObject.SetActive(false);
    }
}
