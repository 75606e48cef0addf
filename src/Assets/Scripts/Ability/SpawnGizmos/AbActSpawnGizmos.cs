/*
 * Spawns gizmo prefabs from the game manager's gizmo pool at a chosen position.
 * CheckSpecificExtraCond both validates the action and fills m_spawnedPos, using the passive
 * ability's trigger context or, without one, the enemy's target or AssignedSpawnPos. ExecuteAction
 * then fixes the count and spawns the gizmos either all at once or one per SpawnBreakTime through
 * a coroutine. Each spawn runs the same sequence of virtual hooks, which subclasses override to
 * add placement or limits: BeforeSpawnAGizmos, the spawn effect, pooling and init,
 * AfterSpawnAGizmos, render sort, then FirstFuncAfterSpawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbActSpawnGizmos : BasicAbAction
{
 	[Header("SpawnGizmos")]
	[Tooltip("Giz直接指定的生成位置（非被动情况）")]
	public Transform AssignedSpawnPos=null;
	
	[Tooltip("Gizmos Prefab")]
	public List<GameObject> GizObjList= new List<GameObject>();

	public enum SpawnPosByPAb
	{
		AtProPos,AtKilledAva,AtOwnerPos,AtHittedAvaPos,AtEnemyOwnerTargetPos
	}
	[Tooltip("Giz被动生成的起点类型")]
	public SpawnPosByPAb SpawnPosForPAb;

	[Tooltip("是否在起点周围随机选取一点")]
	public bool IfRandomSelectPosAroundStartPos=false;

	[Tooltip("若范围内随机取点，半径")]
	public float RandomRadius=3f;

	public enum TypeOfSpawn
	{
		AllAtSameTime,OneByOne
	}
	[Tooltip("生成Giz的方式")]
	public TypeOfSpawn SpawnType=TypeOfSpawn.AllAtSameTime;

	public enum TypeOfInitSpawnedGiz
	{
		ByPieces,ByThrowedType,ByCustomed
	}
	[Tooltip("生成Giz的初始化方式")]
	public TypeOfInitSpawnedGiz InitSpawnedGizType=TypeOfInitSpawnedGiz.ByPieces;

	[Tooltip("一次生成的Giz数量")]
	public int SpawnBaseNum=1;
	[Tooltip("是否在基数附近随机生成量")]
	public bool IfRandomSpawnNumOnce=false;
	[Tooltip("随机数量下限")]
	public int MinRandomNum=0;
	[Tooltip("随机数量上限")]
	public int MaxRandomNum;

	protected int m_FinalSpawnNum=1;
	[Tooltip("生成每个Giz的间隔时间(针对OneByOne)")]
	public float SpawnBreakTime=0.1f;

	public enum TypeOfGizRenderSort
	{
		AtTop,CoverOwner,AtGround
	}

	protected List<BasicGizmos> m_SpawnedGizList=new List<BasicGizmos>();
	protected Vector3 m_spawnedPos=Vector3.zero;

	protected BasicGizmos SpawnedGizThisTime;

	[Header("特效相关")]
	[Tooltip("是否拥有生成时特效")]
	public bool IfHasSpawnEffect=false;
	[Tooltip("生成Gizmos时的特效")]
	public GameObject EffectPreOnSpawn;
	protected EffectAnimObj m_EffectOnGizSpawn;
	[Tooltip("Giz渲染排序")]
	public TypeOfGizRenderSort GizRenderSortType;
	[Tooltip("生成特效渲染排序")]
	public TypeOfGizRenderSort EffectRenderSortType=TypeOfGizRenderSort.AtTop;

	[Header("音效相关")]
	[Tooltip("音效预制体")]
	public GameObject SFXPre;

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        // Clamps the base count to 1..20 and keeps MinRandomNum below MaxRandomNum, which is at
        // least 1; Min 4 with Max 2 becomes Min 1 with Max 2.
        if(this.SpawnBaseNum<=0)
        {
            this.SpawnBaseNum=1;
        }

        if(this.SpawnBaseNum>20)
        {
            this.SpawnBaseNum=20;
        }

        if(this.MaxRandomNum<=0)
        {
            this.MaxRandomNum=1;
        }

        if(this.MinRandomNum>=this.MaxRandomNum)
        {
            this.MinRandomNum=this.MaxRandomNum-1;
        }

    }

    protected override bool CheckSpecificExtraCond()
    {
        var tmpcheck=true;
        
       
		// An empty prefab list fails the check, which keeps the random prefab index in the spawn
		// loops valid.
		if(this.GizObjList.Count==0)
		{
			tmpcheck=false;
		}


		if(this.RelativePAb!=null)
		{
			// Each start position is accepted only for triggers that supply its source object;
			// AtProPos, for example, needs a projectile-hit or projectile-recycle trigger and then
			// uses ProWhichHitTarget. AtEnemyOwnerTargetPos and unlisted values keep the previous
			// m_spawnedPos.
			switch (this.SpawnPosForPAb) 
			{
			case SpawnPosByPAb.AtProPos:
				if(this.RelativePAb.TriggerActionType!=BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva
					&&this.RelativePAb.TriggerActionType!=BasicPassiveAbility.TypeOfTriggerAction.OnProRecycle)
				{
					tmpcheck=false;
				}
				else
				{
					this.m_spawnedPos=ProWhichHitTarget.transform.position;
				}
				break;
			case SpawnPosByPAb.AtHittedAvaPos:
				if(this.RelativePAb.TriggerActionType!=BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva
				   &&this.RelativePAb.TriggerActionType!=BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva)
				{
					tmpcheck=false;
				}
				else
				{
					this.m_spawnedPos=AvaOwnerAtked.transform.position;
				}
				break;
			case SpawnPosByPAb.AtOwnerPos:
					this.m_spawnedPos=this.MyAvaOwner.transform.position;
				break;
			case SpawnPosByPAb.AtKilledAva:
				if(this.RelativePAb.TriggerActionType!=BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy)
				{
					tmpcheck=false;
				}
				else
				{
					this.m_spawnedPos=EnemyWhoPlayerKilled.transform.position;
				}
				break;
			case SpawnPosByPAb.AtEnemyOwnerTargetPos:
			{

			}
				break;
			default:
				{

				}
				break;
			}
		}
		else
		{
			// Without a passive ability, AtEnemyOwnerTargetPos needs an enemy owner with a current
			// target, and every other start type needs AssignedSpawnPos.
			if(this.SpawnPosForPAb==SpawnPosByPAb.AtEnemyOwnerTargetPos)
			{
				if(this.MyEnemy==null)
				{
					tmpcheck=false;
				}
				else
				{
					if(MyEnemy.TargetAvatar)
					{
						this.m_spawnedPos=MyEnemy.TargetAvatar.transform.position;
					}
					else
					{
						tmpcheck=false;
					}
				}
			}
			else
			{
				//PAb以外的生成，需要手动选定生成点
				if(this.AssignedSpawnPos==null)
				{
					tmpcheck=false;
				}
				else
				{
					this.m_spawnedPos=this.AssignedSpawnPos.position;
				}
			}

		}

		if(tmpcheck)
		{
			if(IfRandomSelectPosAroundStartPos)
			{
				// The random point replaces the start position, and the action is refused when
				// IfPassedFinalGetPointDetect is false after the search.
				this.m_spawnedPos=this.RandomAPosArroundTargetPos(this.m_spawnedPos,RandomRadius,true,false);
				if(!IfPassedFinalGetPointDetect)
				{
					tmpcheck=false;
				}
					
			}
		}
        return tmpcheck;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        if(this.IfRandomSpawnNumOnce)
        {
            // Random.Range with int bounds excludes the upper value, hence the +1; Min 0 and Max 3
            // yield 0 to 3, and a 0 is then raised to 1 below.
            this.m_FinalSpawnNum=UnityEngine.Random.Range(this.MinRandomNum,this.MaxRandomNum+1);
        }
        else
        {
            this.m_FinalSpawnNum=this.SpawnBaseNum;
        }

        if(this.m_FinalSpawnNum<1)
        {
            this.m_FinalSpawnNum=1;
        }

        switch (this.SpawnType) 
        {
		case TypeOfSpawn.AllAtSameTime:
			this.SpawnGizmosByOnce();
			break;
		case TypeOfSpawn.OneByOne:
			StartCoroutine(this.BreakSpawnGizmosOneByOne());
			break;
        default:
            break;
        }
    }

	protected virtual void BeforeSpawnAGizmos()
	{
		
	}
	protected virtual void SpawnEffectAtGizSpawnPos()
	{
		if(this.IfHasSpawnEffect)
		{
			this.m_EffectOnGizSpawn = EffectPool.Spawn(this.EffectPreOnSpawn).GetComponent<EffectAnimObj>();
			this.m_EffectOnGizSpawn.transform.position=this.m_spawnedPos;
			// Sorting values are 550 for AtTop, 0 for AtGround, and five above the owner's base
			// sprite for CoverOwner, so an owner at 10 gives 15.
			var targetSortValue=0;
			switch (this.EffectRenderSortType) 
			{
			case TypeOfGizRenderSort.AtTop:
				targetSortValue=550;
				break;
			case TypeOfGizRenderSort.AtGround:
				targetSortValue=0;
				break;
			case TypeOfGizRenderSort.CoverOwner:
				targetSortValue=this.MyAvaOwner.BaseSprite.sortingOrder+5;
				break;
			default:
				break;
			}
			this.m_EffectOnGizSpawn.AssignSpriteRenderSort(targetSortValue);
		}

	}
	protected virtual void AssignGizRenderSort()
	{
		if(this.SpawnedGizThisTime)
		{
			// Uses the same sorting values as the spawn effect, applied to the gizmo just spawned.
			var targetSortValue=0;
			switch (this.GizRenderSortType) 
			{
			case TypeOfGizRenderSort.AtTop:
				targetSortValue=550;
				break;
			case TypeOfGizRenderSort.AtGround:
				targetSortValue=0;
				break;
			case TypeOfGizRenderSort.CoverOwner:
				targetSortValue=this.MyAvaOwner.BaseSprite.sortingOrder+5;
				break;
			default:
				break;
			}
			this.SpawnedGizThisTime.UpdateSpriteRenderSort(targetSortValue);
		}
	}
	protected virtual void AfterSpawnAGizmos()
	{
		
	}
	protected virtual bool CheckContiSpawnGizCdt()
	{
		return true;
	}


	protected virtual void SpawnGizmosByOnce()
	{
		// The list is reset for each burst, so it holds only the gizmos of the latest all-at-once
		// spawn.
		this.m_SpawnedGizList.Clear();
		for (int i = 0; i < this.m_FinalSpawnNum; i++) 
		{
			// The first false from CheckContiSpawnGizCdt ends the burst, so fewer than
			// m_FinalSpawnNum gizmos may appear.
			if(this.CheckContiSpawnGizCdt())
			{
				this.BeforeSpawnAGizmos();

				this.SpawnEffectAtGizSpawnPos();

				var tmpindex = UnityEngine.Random.Range(0, this.GizObjList.Count);
				var tmpspawnedAba=MetalMindGameManager.GMInstance.GizmosPool.Spawn(this.GizObjList[tmpindex]);
				this.SpawnedGizThisTime=tmpspawnedAba.GetComponent<BasicGizmos>();
				this.SpawnedGizThisTime.transform.position =this.m_spawnedPos;
				// The gizmo is placed at m_spawnedPos before InitSpawnedGizmos and
				// AfterSpawnAGizmos run, so subclass offsets in AfterSpawnAGizmos apply on top of
				// it; the render sort and FirstFuncAfterSpawned come last.
				this.SpawnedGizThisTime.InitGizOnGetRelatedObj(this.MyAvaOwner);
				this.InitSpawnedGizmos(this.SpawnedGizThisTime);
				
				this.m_SpawnedGizList.Add(this.SpawnedGizThisTime);

				this.AfterSpawnAGizmos();

				this.AssignGizRenderSort();
				this.SpawnedGizThisTime.FirstFuncAfterSpawned();
			
			}
			else
			{
				break;
			}

		}

		// The sound plays once per burst at the start position, even when the loop stopped early.
		if(SFXPre)
		{
			AudioManager.PlaySoundEffect(SFXPre,m_spawnedPos);
		}

	}



	protected virtual IEnumerator BreakSpawnGizmosOneByOne()
	{
		// Unlike the burst path, this loop never consults CheckContiSpawnGizCdt, does not clear
		// m_SpawnedGizList, and plays the sound for each gizmo.
		for (int i = 0; i < this.m_FinalSpawnNum; i++) 
		{
			this.BeforeSpawnAGizmos();

			this.SpawnEffectAtGizSpawnPos();

			var tmpindex = UnityEngine.Random.Range(0, this.GizObjList.Count);
			var tmpspawnedAba=MetalMindGameManager.GMInstance.GizmosPool.Spawn(this.GizObjList[tmpindex]);
			this.SpawnedGizThisTime=tmpspawnedAba.GetComponent<BasicGizmos>();
			this.SpawnedGizThisTime.transform.position =this.m_spawnedPos;
			this.SpawnedGizThisTime.InitGizOnGetRelatedObj(this.MyAvaOwner);
			this.InitSpawnedGizmos(this.SpawnedGizThisTime);
			this.m_SpawnedGizList.Add(this.SpawnedGizThisTime);

			this.AfterSpawnAGizmos();
			this.AssignGizRenderSort();
			this.SpawnedGizThisTime.FirstFuncAfterSpawned();

			if(SFXPre)
			{
				AudioManager.PlaySoundEffect(SFXPre,m_spawnedPos);
			}

			// The wait also follows the last gizmo, so the coroutine ends SpawnBreakTime after it.
			yield return new WaitForSeconds(this.SpawnBreakTime);
		}
	}


	protected virtual void InitSpawnedGizmos(BasicGizmos giz)
	{
		giz.IfFromSpawn=true;
		// IfFromSpawn is set on every gizmo. ByPieces and ByThrowedType expect a PiecesGizmos
		// component on the prefab, while ByCustomed does nothing here and is left to subclass
		// overrides.
		switch (this.InitSpawnedGizType) 
		{
		case TypeOfInitSpawnedGiz.ByPieces:
			var tmppieceGiz =giz.GetComponent<PiecesGizmos>();
			tmppieceGiz.InitPieceByGizmos(this.m_spawnedPos,Vector3.zero);
			break;
		case TypeOfInitSpawnedGiz.ByThrowedType:
			var tmppieceGiz2 =giz.GetComponent<PiecesGizmos>();
			tmppieceGiz2.InitThrowedTypeGiz(this.MyAvaOwner);
			break;
		case TypeOfInitSpawnedGiz.ByCustomed:
		{
			//自定义额外功能，覆盖类中override
		}
			break;
		default:
			break;
		}

	}
}
