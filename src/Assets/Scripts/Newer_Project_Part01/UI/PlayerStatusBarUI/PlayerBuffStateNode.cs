/*
 * One icon in the player's buff list. Two stacked images share a sprite, the front image's fill
 * shows progress, and an optional text shows a value. InitNode reparents and resets the node, and
 * ChangeText pulses both icons when the shown text changes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 玩家的Buff列表中某一个的UI表现类
/// </summary>
public class PlayerBuffStateNode : MonoBehaviour
{
    [Tooltip("")]
    public Image BackIcon;

    public Image FrontIcon;

    [Tooltip("")]
    public Text RelText;

    [HideInInspector]
    public RectTransform RectTrans;

    public PlayerBuffStateNode() : base () { }

    protected virtual void OnSpawned()
    {
        if (!RectTrans)
        {
            // The RectTransform is looked up once and reused on later spawns.
            RectTrans = GetComponent<RectTransform>();
        }
    }

    protected virtual void OnDespawned()
    {

    }

    //有文本信息初始化
    public void InitNode(Transform parentNode, string defValue, Sprite icon)
    {
        transform.SetParent(parentNode);
        transform.localScale = Vector3.one;

        // The fill is reset to full so a reused node does not keep an earlier fill.
        FrontIcon.fillAmount = 1f;
        RelText.enabled = true;
        RelText.text = defValue;

        BackIcon.sprite = icon;
        FrontIcon.sprite = icon;
    }

    //无文字信息初始化
    public void InitNode(Transform parentNode, Sprite icon)
    {
        transform.SetParent(parentNode);
        // Only the textless overload resets the local position.
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        FrontIcon.fillAmount = 1f;
        RelText.enabled = false;

        BackIcon.sprite = icon;
        FrontIcon.sprite = icon;
    }

    public void ChangeText(string targetText)
    {
        RelText.enabled = true;

        // The icons pulse only on a real change: "3" to "2" scales them to 1.3 over 0.5 s, then
        // back to 1 over 0.1 s. The same text gives no animation.
        if (targetText != RelText.text)
        {
            BackIcon.transform.DOScale(1.3f, 0.5f).OnComplete(() => BackIcon.transform.DOScale(1f, 0.1f));
            FrontIcon.transform.DOScale(1.3f, 0.5f).OnComplete(() => FrontIcon.transform.DOScale(1f, 0.1f));
        }

        RelText.text = targetText;
    }

    public void ChangeIconFillAmount(float targetValue)
    {
        // Image fillAmount runs from 0 to 1.
        FrontIcon.fillAmount = targetValue;
    }

}
