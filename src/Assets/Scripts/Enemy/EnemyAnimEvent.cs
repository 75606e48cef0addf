/*
 * Base animation-event handlers shared by enemies. Init binds an Enemy and caches its animators,
 * the BasicBoss component for boss-class enemies and the dungeon generator's shared dead-piece
 * prefab lists. Clips then call the public methods to run or end the owner's abilities, run or
 * fail ability actions chosen by index from an inspector list, and play step sounds by index. They
 * also stage death: an entry effect and voice, a burst of body pieces drawn by image class or from
 * a fixed list, and an end effect.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Pixeye.Unity;

public class EnemyAnimEvent : MonoBehaviour
{
    /// <summary>
    /// Chooses how SpawnDeadBodyPieces fills its list: either random draws from the shared lists
    /// matching the owner's image class, or the inspector's FixedDeadPiecesPreList as given.
    /// </summary>
    public enum TypeOfDecideDeadPiece
    {
        RandomByProperty,
        ByFixedList
    }

    [HideInInspector]
    public Enemy Owner;
    protected Animator WeaponAnim;
    protected Animator BodyAnim;
    /// <summary>
    /// Set by Init only for Boss-class owners and null otherwise, so FinishBossOnStage and any
    /// subclass that uses it need a boss owner.
    /// </summary>
    protected BasicBoss MyBoss;

    [Foldout("一些通用技能", true)]
    [Tooltip("普通攻击技能")]
    public EnemyAbility.EnemyNormalAtk NormalAtkAb;
    [Tooltip("自杀技能")]
    public EnemyAbility.EnemySuicide SuicideAb;

    [Foldout("死亡效果相关", true)]
    [Tooltip("进入死亡时的特效")]
    public GameObject OnEnterDeathEffectPre;
    protected EffectAnimObj OnEnterDeathEffect;
    [Tooltip("死亡动画结束时特效")]
    public GameObject OnEndDeathEffectPre;
    protected EffectAnimObj OnEndDeathEffect;
    [Tooltip("决定尸体碎片方式")]
    public TypeOfDecideDeadPiece DecideDeadPieceType;
    [Tooltip("固定的碎片prefab List")]
    public List<GameObject> FixedDeadPiecesPreList;
    /// <summary>
    /// Rebuilt by each SpawnDeadBodyPieces call. Init replaces the four lists after it with
    /// references to the dungeon generator's shared lists, not with copies.
    /// </summary>
    protected List<GameObject> DecidedDeadPieceList = new List<GameObject>();
    protected List<GameObject> EnemyDeadPiecesList_BioSmall = new List<GameObject>();
    protected List<GameObject> EnemyDeadPiecesList_BioLarge = new List<GameObject>();
    protected List<GameObject> EnemyDeadPiecesList_MacSmall = new List<GameObject>();
    protected List<GameObject> EnemyDeadPiecesList_MacLarge = new List<GameObject>();

    [Foldout("死亡效果相关", false)]
    [Tooltip("")]
    public float MinSpd;

    [Foldout("通用音效相关", true)]
    [Tooltip("脚步声预制体")]
    public List<GameObject> WalkStepSFXPreList;

    [Tooltip("死亡时是否有碎片弹出")]
    public bool IfHasPiecesWhenDes = true;
    [Tooltip("是否生成通用死亡特效")]
    public bool IfSpawnGeneralDeathEffect = true;
    /// <summary>
    /// Number of draws from the small-piece list in RandomByProperty mode; each draw that lands on
    /// a non-null prefab adds one piece, and DeadBodyLargePieceNum works the same way for large
    /// pieces.
    /// </summary>
    [Tooltip("生成尸体小碎片数量")]
    public int DeadBodySmallPieceNum = 12;
    [Tooltip("生成尸体大碎片数量")]
    public int DeadBodyLargePieceNum = 4;

    [Foldout("执行技能相关", true)]
    [Tooltip("与动画事件相关的action（要被执行或停止）")]
    public List<BasicAbAction> AbActListRelatedWithAnimEvent = new List<BasicAbAction>();



    public virtual void Init(Enemy e)
    {
        if (e == null)
            return;
        Owner = e;

        if (Owner.BodyStruct == BasicAvatar.StructOfBody.Whole)
        {
            if (Owner.IndieWeaponObj)
            {
                WeaponAnim = Owner.IndieWeaponObj.MyAnimator;
            }
        }
        BodyAnim = Owner.BodySprite.GetComponent<Animator>();

        switch (e.EnemyClass)
        {
            case Enemy.TotalClassOfEnermy.Boss:
                MyBoss = e.gameObject.GetComponent<BasicBoss>();
                break;
            default:
                break;
        }

        // The generator's static instance must exist when Init runs, since these lists are read
        // from it.
        EnemyDeadPiecesList_BioSmall = MMDungeonGenerator.MMDGIns.EnemyDeadPiecesList_BioSmall;
        EnemyDeadPiecesList_BioLarge = MMDungeonGenerator.MMDGIns.EnemyDeadPiecesList_BioLarge;
        EnemyDeadPiecesList_MacSmall = MMDungeonGenerator.MMDGIns.EnemyDeadPiecesList_MacSmall;
        EnemyDeadPiecesList_MacLarge = MMDungeonGenerator.MMDGIns.EnemyDeadPiecesList_MacLarge;
    }

    #region ///===技能（引起Owner动作）===
    public void FaceToPlayer()
    {
        Owner.FaceToMyTargetVec();
    }

    #region  ///===通用普通攻击===
    public void ExecuteAttack()
    {
        if (NormalAtkAb == null)
            return;
        // The hit check runs first and the aim laser is cancelled after it; the Owner check guards
        // only the laser call.
        NormalAtkAb.OnAtkJudgement();

        if (Owner)
        {
            Owner.CancleAimLaser();
        }
    }

    public void EndAttack()
    {
        if (NormalAtkAb == null)
            return;
        NormalAtkAb.EndAbility();
    }
    #endregion  ///

    #region  ///===通用自杀攻击===
    public void ExecuteSuicideAction(int actIndex)
    {
        if (SuicideAb == null)
            return;
        // actIndex comes straight from the animation event and indexes the suicide ability's
        // action list, so it must lie within that list.
        SuicideAb.ExecuteAssignedMyAct(SuicideAb.EnemyAbActionList[actIndex]);
    }

    public void EndSuicide()
    {
        if (SuicideAb == null)
            return;
        SuicideAb.EndAbility();
    }
    #endregion  ///

    #region  ///===通用事件相关===
    //当有独立武器时生成的枪口火光
    public void SpawnIndieWGunFlame()
    {
        if (Owner.IndieWeaponObj)
        {
            Owner.IndieWeaponObj.SpawnGunFlameEffect();
        }
    }
    #endregion ///

    public void ExeAbActByIndex(int actIndex)
    {
        //确保index值在abActList范围内
        if (AbActListRelatedWithAnimEvent.Count < actIndex + 1)
            return;

        // The action runs through its own RelativeEnemyAb, so one list can mix actions from
        // several abilities; with 3 entries, index 2 runs while index 3 was turned away above.
        AbActListRelatedWithAnimEvent[actIndex].RelativeEnemyAb.ExecuteAssignedMyAct(AbActListRelatedWithAnimEvent[actIndex]);
    }

    public void FailureAbActByIndex(int actIndex)
    {
        //确保index值在abActList范围内
        if (AbActListRelatedWithAnimEvent.Count < actIndex + 1)
            return;

        AbActListRelatedWithAnimEvent[actIndex].RelativeEnemyAb.FailAssignedMyAct(AbActListRelatedWithAnimEvent[actIndex]);
    }
    #endregion  ///

    #region  ///===技能（引起Owner动作）===
    /// <summary> 通过ab的sortIndex操作hasUsed，需确保sortIndex与ab的AbilitySort相同 </summary>
    /// <param name="AbSort"></param>
    public void EndAbilityByAbIndex(int AbSort)
    {
        // AbSort is a position in the owner's ability list, so it reaches the intended ability
        // only when the list order matches each ability's sort value; a position past the end
        // returns.
        if (Owner.MyAbilityList.Count < AbSort + 1)
            return;
        Owner.MyAbilityList[AbSort].EndAbility();
    }
    #endregion ///

    #region ///====死亡相关====
    public void OnEnterDeath()
    {
        Owner.OnEnterDeath();
        //生成死亡特效
        if (OnEnterDeathEffectPre)
        {
            OnEnterDeathEffect = Owner.SpawnEffectAtSpecificPos(OnEnterDeathEffectPre, Owner.transform.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);
            OnEnterDeathEffect.SyncRenderSortWithAnObj(Owner, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
        }
        //播放死亡语音
        AudioManager.AudioMngIns.PlayEnemyDeathVoice(Owner);
    }

    public void OnEndDeath()
    {
        //生成死亡特效
        if (OnEndDeathEffectPre)
        {
            OnEndDeathEffect = Owner.SpawnEffectAtSpecificPos(OnEndDeathEffectPre, Owner.transform.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);
            OnEndDeathEffect.SyncRenderSortWithAnObj(Owner, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
        }
        Owner.OnEndDeath();
    }

    /// <summary> 生成尸体碎片 </summary>
    public void SpawnDeadBodyPieces()
    {
        //坠入悬崖时不生成碎片
        if(Owner.IsFallingIntoCliff)
            return;
        // Reached only when the owner is not falling into a cliff; a fall skips the effect, the
        // sound and the pieces together.
        if (IfSpawnGeneralDeathEffect)
        {
            SpawnGeneralDeathEffect();
        }

        //播放死亡爆粉音效
        AudioManager.AudioMngIns.PlayEnemyDeathExpSFX(Owner);

        //决定作为碎片的list
        DecidedDeadPieceList.Clear();
        switch (DecideDeadPieceType)
        {
            case TypeOfDecideDeadPiece.RandomByProperty:
                //通过特征随机挑选对应尺寸泥块
                RandomSelectDeadBodyByProperty(DeadBodySmallPieceNum, 0);
                // Small pieces are drawn first with size index 0 and large ones after with 1, so
                // with the defaults of 12 and 4 the list holds up to 16 prefabs.
                RandomSelectDeadBodyByProperty(DeadBodyLargePieceNum, 1);
                break;
            case TypeOfDecideDeadPiece.ByFixedList:
                //通过固定的list确认泥块
                DecidedDeadPieceList = FixedDeadPiecesPreList;
                break;
            default:
                break;
        }
        // Nothing spawns when the list is empty, for example when both counts are zero or the
        // fixed list is empty.
        if (DecidedDeadPieceList.Count == 0)
            return;
        //生成决定的泥块list
        Vector3 tempPos;
        // Each piece is spawned from the owner's GizmosPool at this component's position with z
        // set to 0. When it carries PiecesGizmos, it is initialized with that position and
        // Vector3.zero.
        for (int i = 0; i < DecidedDeadPieceList.Count; i++)
        {
            //生成碎片
            var gizmosTrans = Owner.GizmosPool.Spawn(DecidedDeadPieceList[i].transform);

            //设置位置
            tempPos = new Vector3(transform.position.x,
                transform.position.y, 0);
            gizmosTrans.transform.position = tempPos;

            //初始化碎片
            var piecesGizmos = gizmosTrans.GetComponent<PiecesGizmos>();
            if (piecesGizmos)
            {
                piecesGizmos.InitPieceByGizmos(tempPos, Vector3.zero);
            }
        }
    }

    //生成死亡特效
    protected virtual void SpawnGeneralDeathEffect()
    {
        // Biological and MacAndBio owners share the biological effect; any other image class
        // leaves effectPre null, and it is still passed to SpawnEffectAtSpecificPos.
        GameObject effectPre = null;

        switch (Owner.EnemyImageClass)
        {
            case Enemy.ImageClassOfEnemy.Biological:
                effectPre = MMDungeonGenerator.MMDGIns.EnemyDeathEffect_Bio;
                break;
            case Enemy.ImageClassOfEnemy.Machanical:
                effectPre = MMDungeonGenerator.MMDGIns.EnemyDeathEffect_Mac;
                break;
            case Enemy.ImageClassOfEnemy.MacAndBio:
                effectPre = MMDungeonGenerator.MMDGIns.EnemyDeathEffect_Bio;
                break;
            default:
                break;
        }
        Owner.SpawnEffectAtSpecificPos(effectPre, transform.position, BasicAvatar.TypeOfEffectRenderSort.CoverOwner, false);
    }

    /// <summary> 通过尸体的特征随机挑选尸体列表 </summary>
    /// <param name="targetNum"></param>
    /// <param name="sizeIndex"></param>
    private void RandomSelectDeadBodyByProperty(int targetNum, int sizeIndex)
    {
        // Reassigned on every draw; for MacAndBio a fresh merged copy is built each time, so the
        // shared generator lists are not altered here.
        List<GameObject> targetPiecesList = new List<GameObject>();

        for (int n = 0; n < targetNum; n++)
        {
            GameObject ranPiecePre = null;

            switch (Owner.EnemyImageClass)
            {
                case Enemy.ImageClassOfEnemy.Biological:
                    switch (sizeIndex)
                    {
                        case 0:         //小碎片
                            targetPiecesList = EnemyDeadPiecesList_BioSmall;
                            break;
                        case 1:         //大碎片
                            targetPiecesList = EnemyDeadPiecesList_BioLarge;
                            break;
                    }
                    break;
                case Enemy.ImageClassOfEnemy.Machanical:
                    switch (sizeIndex)
                    {
                        case 0:
                            targetPiecesList = EnemyDeadPiecesList_MacSmall;
                            break;
                        case 1:
                            targetPiecesList = EnemyDeadPiecesList_MacLarge;
                            break;
                    }
                    break;
                case Enemy.ImageClassOfEnemy.MacAndBio:
                    switch (sizeIndex)
                    {
                        case 0:
                            // Copying the bio list and then appending the mac items gives a
                            // uniform draw over both, e.g. with 5 bio and 3 mac prefabs each of
                            // the 8 gets a 1-in-8 chance.
                            targetPiecesList = new List<GameObject>(EnemyDeadPiecesList_BioSmall);
                            //兼容生化和机械两种碎片
                            foreach (var item in EnemyDeadPiecesList_MacSmall)
                            {
                                targetPiecesList.Add(item);
                            }
                            break;
                        case 1:
                            targetPiecesList = new List<GameObject>(EnemyDeadPiecesList_BioLarge);
                            //兼容生化和机械两种碎片
                            foreach (var item in EnemyDeadPiecesList_MacLarge)
                            {
                                targetPiecesList.Add(item);
                            }
                            break;
                    }
                    break;
                default:
                    break;
            }
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
            // 1; a drawn null entry is skipped, so fewer than targetNum pieces can result.
            ranPiecePre = targetPiecesList[Random.Range(0, targetPiecesList.Count)];
            if (ranPiecePre)
            {
                DecidedDeadPieceList.Add(ranPiecePre);
            }
        }
    }

    public void FinishBossOnStage()
    {
        MyBoss.OnStageAnimEnd();
    }
    #endregion ///

    #region ///===通用音效相关===
    public void PlayStepSFXByIndex(int stepSFXIndex)
    {
        if (WalkStepSFXPreList.Count == 0)
            return;
        // Valid indexes run from 0 to Count - 1; with 2 step sounds, index 2 returns here.
        if (stepSFXIndex > (WalkStepSFXPreList.Count - 1))
            return;

        AudioManager.PlaySoundEffect(WalkStepSFXPreList[stepSFXIndex],
            Owner.transform.position);
    }
    #endregion ///
}
