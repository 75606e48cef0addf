/*
 * Inspector-set colors for four quality tiers: General, Superior, Classified and Titan. Each tier
 * has a main, a grey, an ability title and an ability description color. The component holds only
 * data, and ColorDef refers to one through its QualityColorDef field.
 */
using UnityEngine;

public class QualityColor : MonoBehaviour {

    [Tooltip("")]
    public Color LvGeneralColor;
    [Tooltip("")]
    public Color LvGeneralGreyColor;
    [Tooltip("")]
    public Color LvGeneralAbilityTitleColor;
    [Tooltip("")]
    public Color LvGeneralAbilityDesColor;

    [Header("")]
    [Tooltip("")]
    public Color LvSuperiorColor;
    [Tooltip("")]
    public Color LvSuperiorGreyColor;
    [Tooltip("")]
    public Color LvSuperiorAbilityTitleColor;
    [Tooltip("")]
    public Color LvSuperiorAbilityDesColor;

    [Header("")]
    [Tooltip("")]
    public Color LvClassifiedColor;
    [Tooltip("")]
    public Color LvClassifiedGreyColor;
    [Tooltip("")]
    public Color LvClassifiedAbilityTitleColor;
    [Tooltip("")]
    public Color LvClassifiedAbilityDesColor;

    [Header("")]
    [Tooltip("")]
    public Color LvTitanColor;
    [Tooltip("")]
    public Color LvTitanGreyColor;
    [Tooltip("")]
    public Color LvTitanAbilityTitleColor;
    [Tooltip("")]
    public Color LvTitanAbilityDesColor;
}
