/*
 * Feeds the player's electricity to the armor and engine skill boxes. InitAbStateBox must run
 * first, because it caches the player and binds each box to its equipment; UpdateAAbStateBox uses
 * that cached player. Updates are skipped outside fight mode or when the game is not ongoing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BodyEAbBoxManager : MonoBehaviour
{
	[Tooltip("")]
	public BodyEAbBox ArmorAbBox;
	[Tooltip("")]
	public BodyEAbBox EngineAbBox;

	[Tooltip("装甲技能按键提示图")]
	public Image ArmorKeyTip;
	[Tooltip("引擎技能按键提示图")]
	public Image EngineKeyTip;

	[Tooltip("装甲技能不可用提示动画")]
	public Animator ArmorSkillDisAnim;
	[Tooltip("引擎技能不可用提示动画")]
	public Animator EngineSkillDisAnim;

	private BasicArmor CurArmor;
	private BasicEngine CurEngine;

	private Player MyPlayer;

	/// <summary>
	/// Reads the player through MetalMindGameManager.PlayerSc. Calling this again rebinds the boxes
	/// after the armor or engine changes.
	/// </summary>
	public void InitAbStateBox()
	{
		MyPlayer = MetalMindGameManager.PlayerSc;
		CurArmor = MetalMindGameManager.PlayerSc.ArmorMode;
		ArmorAbBox.InitData(CurArmor);
		CurEngine = MetalMindGameManager.PlayerSc.EngineMode;
		EngineAbBox.InitData(CurEngine);
	}
	public void UpdateAAbStateBox()
	{
		if (MetalMindGameManager.GMInstance.GameActionMode != MetalMindGameManager.ActionModeOfGame.FightMode)
		{
			return;
		}
		if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
		{
			return;
		}
		// Both boxes get the same electricity pool; each divides it by its own skill cost.
		ArmorAbBox.UpdateElecChargeRate(MyPlayer.ElectricityValue);
		EngineAbBox.UpdateElecChargeRate(MyPlayer.ElectricityValue);
	}


	/// <summary>
	/// Shows or hides both key hints together.
	/// </summary>
	public void ToggleKeyTip(bool flag)
	{
		ArmorKeyTip.gameObject.SetActive(flag);
		EngineKeyTip.gameObject.SetActive(flag);
	}
}
