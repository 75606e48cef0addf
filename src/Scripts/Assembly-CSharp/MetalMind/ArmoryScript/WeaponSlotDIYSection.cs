/// <summary>
/// 机体实验室中武器槽位的选择区，MachineLabUI.SelectedWSort记录当前选中的槽位（1：武器槽01，2：武器槽02）
/// </summary>
public static class WeaponSlotDIYSection
{
    public static class ESortSelected
    {
        /// <summary> 尚未选择武器槽位 </summary>
        public const int None = 0;
    }
}
