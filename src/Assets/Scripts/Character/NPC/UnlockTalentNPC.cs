using UnityEngine;

/// <summary>
/// 下达解锁/遗忘天赋的NPC
/// </summary>
public class UnlockTalentNPC : BasicNPC
{
    /// <summary>
    /// 打开天赋池界面
    /// </summary>
    public void ShowUnlockPanel()
    {
        // Opens the talent pool panel. Talking is inherited unchanged.
        MachineLabUI.Instance.TalentPoolManager.OpenTalentUnlockPanel();
    }

}
