using UnityEngine;

/// <summary>
/// 字符串的扩展方法
/// </summary>
public static class StringExtension
{
    /// <summary>
    /// 返回以富文本标签着色后的字符串
    /// </summary>
    public static string GetColoredString(this string str, Color targetColor)
    {
        // Only forwards the call, so the rich-text tag format comes from ColorDef alone.
        return ColorDef.GetColoredString(str, targetColor);
    }
}
