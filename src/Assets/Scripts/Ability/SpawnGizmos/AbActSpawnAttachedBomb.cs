/*
 * Spawns bomb gizmos stuck to the avatar hit by the owner's projectile and keeps a per-target
 * count of attached bombs. ExecuteAction first finds or adds the hit avatar's entry and stores its
 * index in TargetInfoIndex. The inherited spawn loop then asks CheckContiSpawnGizCdt before each
 * bomb, and AfterSpawnAGizmos raises the count and places the bomb at a random offset.
 * OnTheBombExplored lowers the count again.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class AbActSpawnAttachedBomb : AbActSpawnGizmos
{
	[Header("生成依附于目标身上的炸弹Gizmos")]
	[Tooltip("同一目标依附是否有个数上限")]
	public bool IfHasMaxNum=false;
	[Tooltip("统一目标最大附着数量")]
	public int MaxNum=5;
	[Tooltip("偏移角度范围")]
	public float OffsetAngleRange=70;
	[Tooltip("偏移距离比率01")]
	public float OffsetDisRate01=0.85f;
	[Tooltip("偏移距离比率02")]
	public float OffsetDisRate02=1.1f;

	[System.Serializable]
	public struct AttachedAvaInfo
	{
		public BasicAvatar TargetAva;
		public int AttachedNum;
	}

	public List<AttachedAvaInfo> AttachedAvaInfoList=new List<AttachedAvaInfo>();

	protected BasicAvatar TargetAvaThisTime;

	protected int TargetInfoIndex=0;

	protected List<Projectile.BasicProjectile> BombSpawnedProList=new List<Projectile.BasicProjectile>();

	protected override bool CheckSpecificExtraCond()
	{
		bool tmpcheck = false;
		// This does not call the AbActSpawnGizmos check. It requires the hit-avatar position,
		// all-at-once spawning and a projectile-hit trigger, and it rejects any projectile
		// recorded through RecordBombSpawnedMeleePro.
		if (this.SpawnPosForPAb == AbActSpawnGizmos.SpawnPosByPAb.AtHittedAvaPos&& this.SpawnType == TypeOfSpawn.AllAtSameTime && this.RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva&&!this.BombSpawnedProList.Contains(this.ProWhichHitTarget))
		{
			tmpcheck = true;
			this.TargetAvaThisTime = this.AvaOwnerAtked;
			this.m_spawnedPos = AvaOwnerAtked.transform.position;
		}
		return tmpcheck;
	}

	protected override void ExecuteAction()
	{
		this.CheckTargetAvaIfInList();

		base.ExecuteAction();

	}

	protected void CheckTargetAvaIfInList()
	{
		var targetnum = 0;
		// targetnum counts the entries passed before a match, so it equals Count only when the
		// target is absent; with two entries and a match at index 1 it stops at 1 and nothing is
		// added.
		for (int i = 0; i < this.AttachedAvaInfoList.Count; i++)
		{
			if(this.AttachedAvaInfoList[i].TargetAva==this.TargetAvaThisTime)
			{
				this.TargetInfoIndex = i;
				break;
			}
			targetnum++;
		}

		if(targetnum==this.AttachedAvaInfoList.Count)
		{
			var tmpInfo = new AttachedAvaInfo();
			tmpInfo.TargetAva = this.TargetAvaThisTime;
			tmpInfo.AttachedNum=0;
			this.AttachedAvaInfoList.Add(tmpInfo);
			this.TargetInfoIndex=this.AttachedAvaInfoList.Count-1;
		}

	}
		

	protected override void AfterSpawnAGizmos()
	{
		base.AfterSpawnAGizmos();
		if(this.AttachedAvaInfoList.Count<this.TargetInfoIndex+1)
		{
			return;
		}

		var tmpInfo = new AttachedAvaInfo();
		// AttachedAvaInfo is a struct and the list indexer returns a copy, so the entry is rebuilt
		// and written back to change its count.
		tmpInfo.TargetAva = this.AttachedAvaInfoList[TargetInfoIndex].TargetAva;
		tmpInfo.AttachedNum = this.AttachedAvaInfoList[TargetInfoIndex].AttachedNum+1;
		this.AttachedAvaInfoList[TargetInfoIndex] = tmpInfo;

		var baseVec= (this.MyAvaOwner.transform.position-this.TargetAvaThisTime.transform.position).normalized;
		// The direction from the target to the owner is turned by a random angle about the z axis;
		// with OffsetAngleRange 70 the bomb lands within 70 degrees either side of the
		// owner-facing side.
		var offsetVec =Quaternion.AngleAxis(Random.Range(-this.OffsetAngleRange,this.OffsetAngleRange),-Vector3.forward)*baseVec;
		var OffsetDis = Random.Range(this.OffsetDisRate01,this.OffsetDisRate02);
		this.SpawnedGizThisTime.transform.position+=this.TargetAvaThisTime.GetPointOnSelfByRandom(offsetVec,OffsetDis);

		this.SpawnedGizThisTime.AssignTowardVec(-offsetVec);
		this.SpawnedGizThisTime.AttachToAvatar(this.TargetAvaThisTime);

		this.SpawnedGizThisTime.GetComponent<GizDragonBomb>().GetRelativeData(this,this.TargetAvaThisTime);
	}

	protected override bool CheckContiSpawnGizCdt()
	{
		if(this.AttachedAvaInfoList.Count<this.TargetInfoIndex+1)
		{
			return false;
		}
		else
		{
			// Returning false ends the base spawn loop: with MaxNum 5 and 3 bombs attached, at
			// most 2 more spawn this time.
			if(this.AttachedAvaInfoList[TargetInfoIndex].AttachedNum>=MaxNum)
			{
				return false;
			}
		}

		return true;
	}

	public void OnTheBombExplored(GizDragonBomb bomb)
	{

		for (int i = 0; i < this.AttachedAvaInfoList.Count; i++)
		{
			if(this.AttachedAvaInfoList[i].TargetAva==bomb.AttachedAva)
			{

				var tmpInfo = new AttachedAvaInfo();
				tmpInfo.TargetAva = this.AttachedAvaInfoList[i].TargetAva;
				tmpInfo.AttachedNum = this.AttachedAvaInfoList[i].AttachedNum-1;
				this.AttachedAvaInfoList[i] = tmpInfo;
				if(this.AttachedAvaInfoList[i].AttachedNum==0)
				{
					this.AttachedAvaInfoList.RemoveAt(i);
				}
				break;
			}
		}
	}

	public void RecordBombSpawnedMeleePro(Projectile.BasicProjectile pro)
	{
		if(!this.BombSpawnedProList.Contains(pro))
		{
			this.BombSpawnedProList.Add(pro);
		}
	}

	public void IgnoreBombSpawnedMeleePro(Projectile.BasicProjectile pro)
	{
		if(this.BombSpawnedProList.Contains(pro))
		{
			this.BombSpawnedProList.Remove(pro);
		}
	}
}
