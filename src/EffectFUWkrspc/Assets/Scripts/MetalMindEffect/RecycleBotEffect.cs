/*
 * Effect tied to one Equipment. Its animation event adds that equipment to the machine lab UI as
 * recycled and hides it, and disappearing ends its collection through the game manager.
 */
using UnityEngine;

public class RecycleBotEffect : EffectAnimObj 
{
	public RecycleBotEffect()
	{		
	}

	[HideInInspector]
	public Equipment TargetE;

	public override void OnSpawned( PathologicalGames.SpawnPool pool )
	{
		base.OnSpawned( pool );

		TargetE = null;
	}

	public void AssignTargetEquipment(Equipment e)
	{
		TargetE = e;
	}

	public override void NoneParaFun01()
	{
        if (TargetE == null)
            return;

		MachineLabUI.Instance.AddRecycledEquipment(TargetE,true);
		TargetE.BeHidden(1);
	}

	public override void DisappearSelf()
	{
		base.DisappearSelf();
		if (TargetE == null)
			return;

		MetalMindGameManager.GMInstance.EndCollectingE(TargetE);

		TargetE = null;
	}

}
