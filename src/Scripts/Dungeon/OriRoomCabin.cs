/*
 * Plays the landing of the player's drop cabin in the origin room. The room starts StartFallCabin,
 * which triggers the fall animation. The landing animation event SpawnLandEffect spawns dust and
 * starts OpenCabinDoor. That coroutine places the player, waits 1.2 s, opens the door and then,
 * through WaitForDoorOpened, waits 0.8 s more before reporting the in-dungeon stage as complete.
 * Start must run first so the body is raised and the door is hidden before the fall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OriRoomCabin : BasicGizmos
{
	#region 变量
	[Header("Cabin")]
	[Tooltip("OriginRoom")]
	public OriginDungRoom MyOriRoom;

	[Tooltip("本体Animator")]
	public Animator BodyAnim;

	[Tooltip("门animator")]
	public Animator DoorAnim;

	[Tooltip("门Sprite")]
	public SpriteRenderer DoorSp;

	[Tooltip("底部图片")]
	public GameObject BottomSprite;
	[Tooltip("底部碎石01")]
	public GameObject LandRock01;
	[Tooltip("底部碎石02")]
	public GameObject LandRock02;

	[Tooltip("降落烟尘01")]
	public GameObject LandSmokeEffect01;
	[Tooltip("降落烟尘02")]
	public GameObject LandSmokeEffect02;
	
	[Tooltip("门打开烟尘")]
	public GameObject DoorSmokeEffect;
	[Tooltip("门烟尘位置")]
	public Transform DoorSmokeTrans;

	[Tooltip("Player出生位置")]
	public Transform PlayerBornTrans;

	[Tooltip("天光")]
	public GameObject RoofLight;


	protected Player ThePlayer;
	#endregion


	#region 方法
	protected override void Start()
	{
		base.Start();
		BottomSprite.SetActive(false);
		// The body starts 9.5 units up, and SpawnLandEffect moves it back to zero when it lands.
		BodyAnim.gameObject.transform.localPosition = new Vector3(0, 9.5f, 0);
		DoorAnim.gameObject.SetActive(false);
		// 505 keeps the door sprite over the player placed inside, until WaitForDoorOpened lowers
		// it to -1.
		DoorSp.sortingOrder = 505;
		ThePlayer = MetalMindGameManager.PlayerSc;
	}


	#region 降落阶段
	public IEnumerator StartFallCabin()
	{
		MyOriRoom.OnPlayerEnterRoom();//一次性的刷怪激活，防止播放期BGM开始

		yield return new WaitForSeconds(0.1f);
		BodyAnim.SetTrigger("Fall");
		AudioManager.PlaySoundEffect(MyOriRoom.CabinLandSEPre,transform.position);
		MetalMindGameManager.GMInstance.MainCamControl.DoCameraShake(Vector2.one,40, 0.3f, 8, 0.3f);
	}

	/// <summary>
	/// 动画事件调用方法
	/// </summary>
	public IEnumerator OpenCabinDoor()
	{
		// The player is placed inside the cabin facing left before the door opens, which keeps
		// them hidden behind the door sprite.
		ThePlayer.AssignNewPosition(PlayerBornTrans.position);
		ThePlayer.AssignAvaToward(BasicAvatar.CharacterToward.Left);
		ThePlayer.MoveInRenderSort();
		BottomSprite.SetActive(true);
		yield return new WaitForSeconds(1.2f);
		BodyAnim.SetTrigger("OpenDoor");
		DoorAnim.gameObject.SetActive(true);
		// From the landing event, the stage completes after about 1.2 + 0.8 = 2.0 s.
		StartCoroutine(WaitForDoorOpened());
	}

	public IEnumerator WaitForDoorOpened()
    {
		yield return new WaitForSeconds(0.8f);
		DoorSp.sortingOrder = -1;
		// Reports the InDungeon stage as complete once the door has finished opening.
		MetalMindGameManager.GMInstance.OnCompletePlayerStage(MetalMindGameManager.PartOfGame.InDungeon);

	}
	#endregion
	#region 召唤开门阶段
	/// <summary>
	/// 舱体降落砸在地面时召唤烟尘的动画事件
	/// </summary>
	public void SpawnLandEffect()
	{
		RoofLight.SetActive(true);
		BodyAnim.gameObject.transform.localPosition = Vector3.zero;
		LandRock01.SetActive(true);
		LandRock02.SetActive(true);
		Transform LSE1 = EffectPool.Spawn(LandSmokeEffect01);
		LSE1.position = transform.position;
		Transform LSE2 = EffectPool.Spawn(LandSmokeEffect02);
		LSE2.position = transform.position;
		StartCoroutine(OpenCabinDoor());
	}

	public void SpawnDoorSmoke()
    {
		Transform OriRoomSmoke = EffectPool.Spawn(DoorSmokeEffect);
		// Besides the smoke, this event also starts the pre-heat music through the origin room.
		OriRoomSmoke.position = DoorSmokeTrans.position;

		MyOriRoom.PlayPreHeatBGM();
	}
    #endregion

    #endregion
}
