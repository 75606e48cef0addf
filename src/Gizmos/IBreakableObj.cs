/// <summary>
/// 可被发射物损坏的物体（可破坏Gizmos、可破坏陷阱/摆件、掩体）
/// </summary>
public interface IBreakableObj
{
    /// <summary> 允许造成损坏的伤害来源 </summary>
    BreakAbleGizmos.TypeOfDmgSourceLim CurDmgSourceLim { get; }

    /// <summary> Gizmos的总分类（障碍型 / 虚体型等） </summary>
    BasicGizmos.TotalTypeOfGiz CurGizmosTotalType { get; }

    /// <summary> 按损坏进度执行损坏表现 </summary>
    void BreakActionByDmg(int breakProgIndex);

    /// <summary> 承受一次伤害 </summary>
    void TakeDamage(int actualDmg);

    /// <summary> 直接损坏一次 </summary>
    void BrokenOnce();
}
