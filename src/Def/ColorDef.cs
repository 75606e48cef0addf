/*
 * Holds inspector-set UI colors and turns several of them into "#RRGGBB" strings once in Awake;
 * static helpers then use those strings to wrap text in rich-text color tags. Awake stores the
 * instance in ColorIns, so the static properties and the enum-based GetColoredString overload only
 * work after a ColorDef has awoken. If several instances wake, the last one's values replace the
 * earlier ones. The string and Color overloads need no instance: the string one inserts its
 * argument as given, and the Color one converts on every call.
 */
using UnityEngine;
using Pixeye.Unity;


public class ColorDef : MonoBehaviour {

    [Foldout("UI比对颜色相关", true)]
    [Tooltip("常规/相等颜色")]
    public Color NormalStrColor;
    [Tooltip("更优数值颜色")]
    public Color StrongerStrColor;
    [Tooltip("更弱数值颜色")]
    [Foldout("UI比对颜色相关", false)]
    public Color WeakerStrColor;

    [Foldout("UI_详细信息框文本相关",true)]
    [Tooltip("普通文本颜色")]
    public Color NormalTextColor;
    /// <summary>
    /// Hex form of NormalTextColor, filled in Awake; the m_Hex* fields below follow the same
    /// pattern and are read only by the enum overload of GetColoredString.
    /// </summary>
    protected string m_HexNormalTextColor;
    [Tooltip("技能等级颜色")]
    public Color AAbLevelColor;
    protected string m_HexAAbLevelColor;
    [Tooltip("固定天赋颜色")]
    public Color FixedTalentColor;
    protected string m_HexFixedTalentColor;
    [Tooltip("随机天赋颜色")]
    public Color RandomTalentColor;
    protected string m_HexRandomTalentColor;
    [Tooltip("芯片颜色")]
    [Foldout("UI_详细信息框文本相关", false)]
    public Color ChipColor;
    protected string m_HexChipColor;

    [Foldout("天赋说明框相关颜色", false)]
    [SerializeField]
    [Tooltip("常规状态颜色")]
    protected Color m_PAbDesNormalColor;
    protected string m_PAbDesNormalColorStr;

    [Foldout("天赋说明框相关颜色", false)]
    [SerializeField]
    [Tooltip("当前等级状态颜色")]
    protected Color m_PAbDesCurLvColor;
    protected string m_PAbDesCurLvColorStr;

    [Foldout("提示文字相关", true)]
    [Tooltip("普通伤害数值颜色")]
    public Color NormalDmg;
    [Tooltip("暴击伤害数值颜色")]
    public Color CritDmg;
    [Tooltip("治疗数值颜色")]
    [Foldout("提示文字相关", false)]
    public Color Heal;

    [Foldout("外围科技颜色相关", true)]
    [Tooltip("未激活外围科技描述颜色")]
    public Color InactivedTechColor;
    [HideInInspector]
    public static string HexInactivedTechColor;

    [Tooltip("已激活外围科技描述颜色")]
    [Foldout("外围科技颜色相关", false)]
    public Color ActivedTechColor;
    /// <summary>
    /// Same as HexInactivedTechColor: static, filled from ActivedTechColor in Awake, and null
    /// before that.
    /// </summary>
    [HideInInspector]
    public static string HexActivedTechColor;

    [Tooltip("")]
    public QualityColor QualityColorDef;

    [HideInInspector]
    public static ColorDef ColorIns;

    //天赋说明界面 设置颜色所使用的静态字符串
    public static string PAbDesNormalColor
    {
        get
        {
            // Reads through ColorIns, so this must not run before some ColorDef's Awake has
            // assigned it.
            return ColorIns.m_PAbDesNormalColorStr;
        }
    }
    public static string PAbDesCurLvColor
    {
        get
        {
            return ColorIns.m_PAbDesCurLvColorStr;
        }
    }
    private void Awake()
    {
        // Assigned first so the static accessors point at this instance's values; a later Awake on
        // another ColorDef overwrites it.
        ColorIns = this;
        // ToHtmlStringRGB drops alpha and returns six hex digits without '#'; for example, pure
        // red (1,0,0) becomes "FF0000", stored as "#FF0000".
        m_HexNormalTextColor = '#' + ColorUtility.ToHtmlStringRGB(NormalTextColor);
        m_HexAAbLevelColor = '#' + ColorUtility.ToHtmlStringRGB(AAbLevelColor);
        m_HexRandomTalentColor = '#' + ColorUtility.ToHtmlStringRGB(RandomTalentColor);
        m_HexFixedTalentColor = '#' + ColorUtility.ToHtmlStringRGB(FixedTalentColor);
        m_HexChipColor = '#' + ColorUtility.ToHtmlStringRGB(ChipColor);

        m_PAbDesNormalColorStr = '#' + ColorUtility.ToHtmlStringRGB(m_PAbDesNormalColor);
        m_PAbDesCurLvColorStr = '#' + ColorUtility.ToHtmlStringRGB(m_PAbDesCurLvColor);
        HexInactivedTechColor = '#' + ColorUtility.ToHtmlStringRGB(InactivedTechColor);
        HexActivedTechColor = '#' + ColorUtility.ToHtmlStringRGB(ActivedTechColor);
    }

    public enum FixedScanColor
    {
        NormalTextColor,
        AAbLevelColor,
        FixedTalentColor,
        RandomTalentColor,
        ChipColor
    }

    public static string GetColoredString(string str, FixedScanColor targetColor)//只会取一遍值，所以在获取 inspector上设置的值只应该用做设置  函数的参数不应该是color类型
    {
        string usedColorHex = string.Empty;
        // Maps each enum member to the hex string cached in Awake; a value outside these five
        // cases leaves usedColorHex empty.
        switch (targetColor)
        {
            case FixedScanColor.NormalTextColor:
                usedColorHex = ColorIns.m_HexNormalTextColor;
                break;
            case FixedScanColor.AAbLevelColor:
                usedColorHex = ColorIns.m_HexAAbLevelColor;
                break;
            case FixedScanColor.FixedTalentColor:
                usedColorHex = ColorIns.m_HexFixedTalentColor;
                break;
            case FixedScanColor.RandomTalentColor:
                usedColorHex = ColorIns.m_HexRandomTalentColor;
                break;
            case FixedScanColor.ChipColor:
                usedColorHex = ColorIns.m_HexChipColor;
                break;
        }
        // If ChipColor was cached as "#FF0000", GetColoredString("x", FixedScanColor.ChipColor)
        // returns "<color=#FF0000>x</color>".
        return "<color=" + usedColorHex + ">" + str + "</color>";
    }

    //各种地方用的函数
    public static string GetColoredString(string str, string targetColor)
    {
        // targetColor goes into the tag unchecked, so it must already be in a form the rich-text
        // parser accepts, such as "#RRGGBB" or a color name.
        return "<color=" + targetColor + ">" + str + "</color>";
    }
    public static string GetColoredString(string str, Color targetColor)
    {
        // Converts on each call instead of using the Awake cache, so this overload works even when
        // ColorIns is unset.
        string usedColorHex = '#' + ColorUtility.ToHtmlStringRGB(targetColor);
        return "<color=" + usedColorHex + ">" + str + "</color>";
    }
    public static void LogColoredString(string str, Color targetColor)
    {
        string usedColorHex = '#' + ColorUtility.ToHtmlStringRGB(targetColor);
        // Writes the same tag markup to the Unity console, which renders it as colored text.
        Debug.Log("<color=" + usedColorHex + ">" + str + "</color>");
    }
}
