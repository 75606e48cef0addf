/*
 * Drives the two weapon state boxes of the battle HUD and the switch and active-cooling widgets
 * beside them. InitWeaponBoxState reads the player's two weapons, shows only the parts that have a
 * weapon behind them, and places the boxes by the current weapon index. SwitchWeaponBox tweens
 * both boxes outward; when WB02's tween ends, WBMoveBack swaps their draw order, faded look and
 * slots. Heat and overheat calls are routed by index 1 or 2 to WB01 or WB02, and each heat update
 * also refreshes the shared weapon heat HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeaponStateBoxManager : MonoBehaviour
{
    /// <summary>
    /// Box for Weapon01. Whether it sits in the front slot (OriPos1) or the back slot (OriPos2)
    /// depends on which weapon is current.
    /// </summary>
    [Tooltip("" + "")]
    public WeaponStateBox WB01;

    [Tooltip("" + "")]
    public WeaponStateBox WB02;

    [Tooltip("" + "")]
    public Image SWKeyTip;

    [Tooltip("" + "")]
    public RectTransform SWRoot;

    [Tooltip("" + "")]
    public Image SWIcon;

    [Tooltip("" + "")]
    public Animator SWBanTipAnim;

    [Tooltip("主动散热UI根节点")]
    public GameObject ActiveDisHeatRoot;
    [Tooltip("主动散热图片")]
    public Image PlayerActiveDisheatIcon;
    [Tooltip("玩家主动散热CD")]
    public Image PlayerDissHeatCDImg;
    [Tooltip("主动散热冷却完毕提示")]
    public Animator ActiveCoolCompleteTip;
    [Tooltip("主动散热不可用动画提示")]
    public Animator ActiveCoolDisableAnim;
    /// <summary>
    /// ToggleActiveCool and ToggleSW both use this pair of colors, so the cooling icon and the
    /// switch icon always share the same available and unavailable tint.
    /// </summary>
    [Tooltip("主动散热可用颜色")]
    public Color ActiveDisHeatColor;
    [Tooltip("主动散热不可用颜色")]
    public Color InActiveDisHeatColor;

    [Tooltip("WB1原始点位")]
    public Transform OriPos1;
    [Tooltip("WB2原始点位")]
    public Transform OriPos2;

    [Tooltip("左侧移动目标点")]
    public Transform LeftPosForWB1;
    [Tooltip("右侧移动目标点")]
    public Transform RightPosForWB2;

    /// <summary>
    /// Seconds for each leg of a switch, first out to the side points and then back, so a full
    /// switch takes about 2 × TwTime (0.8 s with the default).
    /// </summary>
    [Tooltip("")]
    public float TwTime = 0.4f;

    /// <summary>
    /// Outward tweens of the last switch, kept so that a new switch can pause them before starting
    /// its own.
    /// </summary>
    private Tweener WB1Tw;
    private Tweener WB2Tw;
    /// <summary>
    /// Cached from the player on each InitWeaponBoxState. The Unity object truth test below treats
    /// a destroyed weapon the same as a missing one.
    /// </summary>
    private Weapon.BasicWeapon w1;
    private Weapon.BasicWeapon w2;



    public void InitWeaponBoxState(int curWIndex)
    {

        w1 = MetalMindGameManager.PlayerSc.Weapon01;
        w2 = MetalMindGameManager.PlayerSc.Weapon02;
        
        // The switch widget needs two weapons, so it is hidden if either slot is empty. The
        // cooling widget needs only one weapon.
        if(w1 == null || w2 == null)
        {
            SWRoot.gameObject.SetActive(false);
        }
        else
        {
            SWRoot.gameObject.SetActive(true);
        }

        if(w1 == null && w2 == null)
        {
            ActiveDisHeatRoot.gameObject.SetActive(false);
        }
        else
        {
            ActiveDisHeatRoot.gameObject.SetActive(true);
        }

        // Each box is shown only when its weapon exists.
        if (w1)
        {
            WB01.gameObject.SetActive(true);
        }
        else
        {
            WB01.gameObject.SetActive(false);
        }

        if (w2)
        {
            WB02.gameObject.SetActive(true);
        }
        else
        {
            WB02.gameObject.SetActive(false);
        }

        // Index 1 puts WB01 in the front slot with origin state 0 and WB02 behind it with state 1.
        // Index 2 mirrors this. Any other index leaves both boxes where they are.
        switch (curWIndex)
        {
            case 1:
                WB01.SetOriginState(0);
                WB01.transform.position = OriPos1.position;

                WB02.SetOriginState(1);
                WB02.transform.position = OriPos2.position;
                return;
            case 2:
                WB01.SetOriginState(1);
                WB01.transform.position = OriPos2.position;

                WB02.SetOriginState(0);
                WB02.transform.position = OriPos1.position;
                return;
        }
    }

    public void SwitchWeaponBox(int targetIndex)
    {
        // Pausing keeps an unfinished outward tween from fighting the new one for the same
        // transform.
        if(WB1Tw != null)
        {
            WB1Tw.Pause();
        }
        if(WB2Tw != null)
        {
            WB2Tw.Pause();
        }

        WB1Tw = WB01.transform.DOMove(LeftPosForWB1.position, TwTime);
        // Only WB02's tween carries the completion callback. Both tweens start together with the
        // same TwTime, so WBMoveBack runs once per switch.
        WB2Tw = WB02.transform.DOMove
            (RightPosForWB2.position, TwTime).OnComplete(() => WBMoveBack(targetIndex));
            

    }

    /// <summary>
    /// Second half of a switch, run when the outward tween completes.
    /// </summary>
    private void WBMoveBack(int targetIndex) 
    {
        switch (targetIndex)
        {
            case 1:

                // A higher sibling index is drawn later, so the box of the chosen weapon passes
                // over the other one.
                WB01.transform.SetSiblingIndex(1);
                WB02.transform.SetSiblingIndex(0);

                // The chosen box recovers and the other fades, then each slides to its slot, with
                // the chosen box going to OriPos1.
                WB01.BoxRecover();
                WB02.BoxFade();

                WB01.transform.DOMove(OriPos1.position, TwTime);
                WB02.transform.DOMove(OriPos2.position, TwTime);


                break;
            case 2:
                WB01.transform.SetSiblingIndex(0);
                WB02.transform.SetSiblingIndex(1);

                WB01.BoxFade();
                WB02.BoxRecover();

                WB01.transform.DOMove(OriPos2.position, TwTime);
                WB02.transform.DOMove(OriPos1.position, TwTime);
                break;
        }

    }

    /// <summary>
    /// Index 1 or 2 picks the box, and withTwAnim chooses between an animated fill and an immediate
    /// one. Any other index changes no box, but the weapon heat HUD is refreshed in every case.
    /// </summary>
    public void UpdateHeatState(int targetIndex, float rate, bool withTwAnim)
    {
        switch (targetIndex)
        {
            case 1:

                if(withTwAnim == true)
                {
                    WB01.AssginHeatBarProcessWithAnim(rate);
                }
                else
                {
                    WB01.AssignHeatBarProcess(rate);
                }
                

                break;
            case 2:

                if (withTwAnim == true)
                {
                    WB02.AssginHeatBarProcessWithAnim(rate);
                }
                else
                {
                    WB02.AssignHeatBarProcess(rate);
                }
             
                break;
        }

        BattleInfoShowMng.BIMInstance.WeaponHUD.UpdateHeatHUD();


    }

    /// <summary>
    /// Passes the overheat duration to the box for that weapon index. Other indexes are ignored.
    /// </summary>
    public void HeatBarEnterOH(int targetIndex, float overHeatTime)
    {
        switch (targetIndex)
        {
            case 1:
                WB01.EnterOverHeat(overHeatTime);
                break;
            case 2:
                WB02.EnterOverHeat(overHeatTime);
                break;
        }
    }

    /// <summary>
    /// Uses the same index routing as HeatBarEnterOH, here for leaving overheat.
    /// </summary>
    public void RecoverHeatBarFromOH(int targetIndex, float time)
    {
        switch (targetIndex)
        {
            case 1:
                WB01.RecoverFromOH(time);
                break;
            case 2:
                WB02.RecoverFromOH(time);
                break;
        }
    }

    public void ToggleActiveCool(bool flag)
    {
        if(flag)
        {
            PlayerActiveDisheatIcon.color = ActiveDisHeatColor;
            
        }
        else
        {
            PlayerActiveDisheatIcon.color = InActiveDisHeatColor;


        }
    }

    public void ToggleSW(bool flag)
    {
        if(flag)
        {
            SWIcon.color = ActiveDisHeatColor;
        }
        else
        {
            SWIcon.color = InActiveDisHeatColor;
        }
    }

    /// <summary>
    /// Hides by scaling to zero rather than deactivating. The object and its boxes therefore stay
    /// active, so they can still take calls and run tweens while invisible.
    /// </summary>
    public void ToggleWeaponBox(bool flag)
    {
        if(flag == true)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// The tip plays only when its Animator is disabled. Enabling it and calling Rebind restarts it
    /// from its default state, while a call made when it is already enabled does nothing.
    /// </summary>
    public void ShowCDBanTip()
    {
        if(SWBanTipAnim.enabled == false)
        {
            SWBanTipAnim.enabled = true;
            SWBanTipAnim.Rebind();

        }
    }

    /// <summary>
    /// Resets both boxes, whatever weapons are equipped.
    /// </summary>
    public void ResetWeaponStateBox()
    {
        WB01.ResetBox();
        WB02.ResetBox();
    }
}
