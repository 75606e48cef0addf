/*
 * Shows the current weapon's heat on two fill images: a scaled main gauge and a raw pin.
 * InitWeaponHUD must supply the player before UpdateHeatHUD runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerWeaponBattleHUD : MonoBehaviour
{
    [Tooltip("")]
    public GameObject BaseHUD;
    [Tooltip("")]
    public Image HeatHUD;
    [Tooltip("")]
    public Image HeatPin;
    private Player MyPlayer;
    [Tooltip("热量比率基础偏移")]
    public float HeatRateOffsetValue=0.6f;
    [Tooltip("热量比率修正")]
    public float HeatRateFixRate = 1.1f;

    private void Start()
    {
        HeatHUD.fillAmount = 0.6f;
        HeatPin.fillAmount = 0;
    }
    public void InitWeaponHUD(Player p)
    {
        MyPlayer = p;
    }
    /// <summary>
    /// 更新HUD内热量表现
    /// </summary>
    public void UpdateHeatHUD()
    {
        if (MyPlayer.CurrentWeapon)
        {
            // The main gauge starts at HeatRateOffsetValue and covers the remaining range scaled
            // by HeatRateFixRate. With 0.6 and 1.1, heat 0.5 gives 0.82. Because the image clamps
            // its fill to 1, heat above about 0.91 reads as full.
            HeatHUD.fillAmount = HeatRateOffsetValue + MyPlayer.CurrentWeapon.CurHeatRate * (1 - HeatRateOffsetValue) * HeatRateFixRate;
            HeatPin.fillAmount = MyPlayer.CurrentWeapon.CurHeatRate;
        }
        else
        {
            HeatHUD.fillAmount = 0;
            HeatPin.fillAmount = 0;
        }
    }
    /// <summary>
    /// 上下场时热量指示条会经历一次快速清零
    /// </summary>
    public void ClearHUDHeat()
    {
        HeatHUD.fillAmount = 0;
        HeatPin.fillAmount = 0;
    }
}
