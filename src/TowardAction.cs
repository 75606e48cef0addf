/// <summary>
/// 角色翻转行为的序号，作为BasicAvatar.FlipBodyAction(int)的参数
/// </summary>
public enum TowardAction
{
    /// <summary>
    /// The values are explicit because they are passed as ints. Renumbering them changes which flip
    /// FlipBodyAction does.
    /// </summary>
    FlipToLeft = 1,
    FlipToRight = 2,
}
