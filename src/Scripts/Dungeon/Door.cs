/*
 * Drives a dungeon door through its Animator, a blocking collider object and sprite sort order.
 * OpenTheDoor and CloseTheDoor only set animator bools, and animation events then finish the
 * change through WhenFinishOpen and WhenFinishClose. SetDoorOpened and SetDoorClosed skip the
 * animation and jump straight to the end pose. When the door is open, the collider sits m_LiftDis
 * along local z from the position cached in Start; when closed, it sits back at that position. All
 * of these methods share DoorState and the cached collider position.
 */
using UnityEngine;

public class Door : BasicObj
{
	#region 变量
	[Header("Door")]
	public TypeOfDoor DoorType;
	public enum TypeOfDoor
	{
		NormalDoor,
		BossDoor
	}

	[HideInInspector]
	public DirOfDoor DoorDirectionType;
	public enum DirOfDoor
	{
		Up,
		Down,
		Left,
		Right
	}

	public StateOfDoor DoorState;
	public enum StateOfDoor
	{
		Closed,
		Closing,
		Opening,
		Opened
	}

	[Tooltip("主体Animator")]
	public Animator DoorAnim;

	public GameObject MyColl;
	protected DoorAnimEvent m_AnimEvent;
	protected Vector3 m_collOriginPos;
	/// <summary>
	/// Offset along the collider's local z used in the open pose; with 20, a cached position of (x,
	/// y, 0) becomes (x, y, 20).
	/// </summary>
	protected float m_LiftDis = 20;//侵入房间表现的侵入距离

	[Tooltip("开门时单个音效")]
	public GameObject OpenSingleSFXPre;
	[Tooltip("关门时单个音效")]
	public GameObject CloseSingleSFXPre;
	#endregion

	#region 方法
	protected override void Start()
	{
		base.Start();
		if(MyColl)
		{
			// Cached closed position that every open and close path offsets from or restores, so
			// it must be read before anything moves the collider.
			m_collOriginPos = MyColl.transform.localPosition;
		}

		if (DoorAnim)
		{
			m_AnimEvent = DoorAnim.gameObject.GetComponent<DoorAnimEvent>();
			// Back reference so the animation events on the animator's object can reach this door.
			m_AnimEvent.RelativeDoor = this;//所属门赋值
		}

	}

	public void InitDoor()
	{

	}


	public void OpenTheDoor()
	{
		// Already opening or open: snap to the final open pose rather than setting the bool again.
		if(DoorState == StateOfDoor.Opened || DoorState == StateOfDoor.Opening)
		{
			SetDoorOpened();
			return;
		}
		if(DoorAnim)
		{
			DoorAnim.SetBool("OpenDoor", true);
		}
		
	}

	public void CloseTheDoor()
	{
		if(DoorState == StateOfDoor.Closing)
		{
			return;
		}
		if(DoorState == StateOfDoor.Closed)
		{
			// A Closed door is first snapped to the open pose, so the close animation starts from
			// open.
			SetDoorOpened();
		}
		//强制置底，是为了挡住玩家，把玩家锁在房间中
		switch (DoorDirectionType)
		{
			case DirOfDoor.Left:
			case DirOfDoor.Right:
			case DirOfDoor.Down:
				UpdateSpriteRenderSort(501);//由于还有边缘碰撞体的存在，一定是下边的门，但是四个方向都加上了
				break;
		}

		if(MyColl)
		{
			// The blocker is restored at once, so the doorway is blocked before the close
			// animation finishes.
			MyColl.transform.localPosition = m_collOriginPos;
		}
		if(DoorAnim)
		{
			DoorAnim.SetBool("CloseDoor", true);
		}
		
	}


	public void SetDoorOpened()
	{
		DoorState = StateOfDoor.Opened;
		if(DoorAnim)
		{
			// Layer 0, normalized time 0: jumps to the start of the "Opened" state without a
			// transition.
			DoorAnim.Play("Opened",0,0);
			UpdateSpriteRenderSort(-9);
			ToggleRenderSort(false);
		}
		if(MyColl)
		{
			MyColl.transform.localPosition = m_collOriginPos + new Vector3(0, 0, m_LiftDis);
		}
		
	}

	public void SetDoorClosed()
	{
		DoorState = StateOfDoor.Closed;
		//强制置底，是为了挡住玩家，把玩家锁在房间中
		switch (DoorDirectionType)
		{
			case DirOfDoor.Left:
			case DirOfDoor.Right:
			case DirOfDoor.Down:
				UpdateSpriteRenderSort(501);//由于还有边缘碰撞体的存在，一定是下边的门，但是四个方向都加上了
				break;
		}
		if (DoorAnim)
		{
			DoorAnim.Play("Closed", 0, 0);
		}
		if (MyColl)
		{
			MyColl.transform.localPosition = m_collOriginPos;
		}
	}

	/// <summary>
	/// 由门动画事件调用，用于在动画播放完毕后将门设置为开启状态，并释放阻挡物
	/// </summary>
	public virtual void WhenFinishOpen()
	{
		DoorState = StateOfDoor.Opened;
		// Clearing the bool stops the animator from entering the opening transition again.
		DoorAnim.SetBool("OpenDoor", false);
		if (MyColl)
		{
			MyColl.transform.localPosition = m_collOriginPos + new Vector3(0, 0, m_LiftDis);
		}
		ToggleRenderSort(false);
		UpdateSpriteRenderSort(-9);//会因遮挡问题直接消失，这里给置底防止BUG
	}

	/// <summary>
	/// 由门动画事件调用，用于在动画播放完毕后将门设置为关闭状态并解除阻挡，同时调用房间删除、生成物体方法
	/// </summary>
	public virtual void WhenFinishClose()
	{
		DoorState = StateOfDoor.Closed;
		DoorAnim.SetBool("CloseDoor", false);

		//强制置底，是为了挡住玩家，把玩家锁在房间中
		switch (DoorDirectionType)
		{
			case DirOfDoor.Down:
			case DirOfDoor.Left:
			case DirOfDoor.Right:
				UpdateSpriteRenderSort(501);//由于还有边缘碰撞体的存在，一定是下边的门，但是四个方向都加上了
				break;

			case DirOfDoor.Up:
				// Up doors get -7 rather than 501, because the other three directions sit above
				// everything in the room.
				UpdateSpriteRenderSort(-7);//同样也有边缘碰撞体，防止出现问题，高于下方的地板地图，低于被锁信遮住背景
				break;
		}
	}

	public void PlayDoorOpenSFX()
	{
		AudioManager.PlaySoundEffect(OpenSingleSFXPre, transform.position);
	}

	public void PlayDoorCloseSFX()
	{
		AudioManager.PlaySoundEffect(CloseSingleSFXPre, transform.position);
	}

    #endregion
}
