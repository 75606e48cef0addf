/*
 * Spawns an effect object from a prefab when the action executes, either at an anchor on the
 * owner's body or at an assigned transform, then sets its facing, an optional flip and several
 * optional syncs. The chosen spawn transform is stored so the position and facing syncs can use
 * it. The skill area subclass reads SpawnedEffect after calling this ExecuteAction. Failure and
 * suspension despawn the effect only when configured to, and then clear the reference.
 */
using UnityEngine;

using Pixeye.Unity;

public class AbActSpawnEffectObj : BasicAbAction
{
    [Header("生成特效")]
    [Tooltip("特效预制体")]
    public GameObject EffectObjPre;

    [HideInInspector]
    public EffectAnimObj SpawnedEffect;

    [Tooltip("生成位置 决定方式")]
    public TypeOfSpawnPos SpawnPosType;
    public enum TypeOfSpawnPos
    {
        [InspectorName("生成在Owner身上的特定位置")]
        AtOwnerSpecificPos,
        [InspectorName("生成在任意指定位置")]
        AtAssignedPos
    }//生成位置决定

    [Tooltip("在主人身体位置")]
    public PosOnOwnerBody OwnerBodyPos;
    public enum PosOnOwnerBody {
        AtCenter,//特效在身体中心
        AtTop,//特效在身体顶点
        AtBottom//特效在脚底
    }

    [Tooltip("指定的位置")]
    public Transform AssignedPos;

    //在Action执行过程中找到了的实际生成位置
    protected Transform DecidedSpawnTrans;


    [Tooltip("朝向方式")]
    public TypeOfToward TowardType;
    public enum TypeOfToward
    {
        [InspectorName("默认朝向主人瞄准方向")]
        DefaultByOwnerAim,
        [InspectorName("按照角色方向朝向")]
        ByCharacterToward,
        [InspectorName("按照角色相反方向朝向")]
        ByCharacterNegToward,
        [InspectorName("按指定向量朝向")]
        ByAssignedVec
    }
    [Tooltip("指定的朝向")]
    public Vector3 AssignedTowardVec;

    //决定的特效朝向向量
    protected Vector3 TowardVec;


    [Tooltip("渲染层级关系")]
    public BasicAbAction.TypeOfEffectRenderSort RenderSortType;


    [Tooltip("随主人面向的翻转方式")]
    public TypeOfFlip FlipTypeWithOwner;
    public enum TypeOfFlip
    {
        [InspectorName("不翻转")]
        NoFlip,
        [InspectorName("依据x轴翻转")]
        FlipX,
        [InspectorName("依据y轴翻转")]
        FlipY
    }


    [Tooltip("生成时是否朝向主人瞄准方向")]
    public bool IfTowardOwnerAimVecOnSpawned;

    [Tooltip("是否与主人同步渲染层级")]
    public bool IfSyncWithOwner;

    [Tooltip("渲染同步方式")]
    public EffectAnimObj.TypeOfSyncWithObjSort RenderSyncType;


    [Tooltip("是否与生成点位同步位置")]
    public bool IfSyncPosWithSpawnTrans;


    [Tooltip("是否与生成点位同步朝向")]
    public bool IfSyncTowardWithSpawnTrans;


    [Tooltip("Act Failure时是否despawn特效")]
    public bool IfDespawnOnFailure;


    protected override bool CheckSpecificExtraCond()
    {
        
        bool IfPassCheck = true;
        if (EffectObjPre == null)
        {
            IfPassCheck = false;
        }
        
        return IfPassCheck;

    }//添加条件 无目标不执行


    protected override void ExecuteAction()
    {
        //生成特效
        switch (SpawnPosType)
        {
            //根据种类选择生成位置
            case TypeOfSpawnPos.AtOwnerSpecificPos:

                // Flag passed to the spawn helper, chosen together with its anchor transform: 0
                // for top, 1 for centre, 2 for bottom, with 1 as the default.
                int SpawnPosFlag = 1;
                switch (OwnerBodyPos)
                {
                    case PosOnOwnerBody.AtCenter:
                        SpawnPosFlag = 1;
                        DecidedSpawnTrans = MyAvaOwner.VEffectTrans_Center;
                        break;
                    case PosOnOwnerBody.AtTop:
                        SpawnPosFlag = 0;
                        DecidedSpawnTrans = MyAvaOwner.VEffectTrans_Top;
                        break;
                    case PosOnOwnerBody.AtBottom:
                        SpawnPosFlag = 2;
                        DecidedSpawnTrans = MyAvaOwner.VEffectTrans_Bottom;
                        break;
                }
                //在指定身体画为生成
                SpawnedEffect = SpawnEffectAttachtoAvaPos(EffectObjPre,
                                                        MyAvaOwner,
                                                        SpawnPosFlag,
                                                        RenderSortType);
                break;
            case TypeOfSpawnPos.AtAssignedPos:
                //在指定位置生成
                 DecidedSpawnTrans=AssignedPos;
                // Here the assigned transform serves both as spawn point and as the stored anchor
                // for later syncs.
                SpawnedEffect = SpawnEffectAtSpecPos(EffectObjPre,
                                                    AssignedPos,
                                                    RenderSortType);
                break;
        }

        //设置朝向
        switch (TowardType)
        {
            case TypeOfToward.DefaultByOwnerAim:
                // If the owner is both a player and an enemy, the enemy aim wins because it is
                // assigned second.
                if (MyPlayer)
                {
                    TowardVec = MyPlayer.WeaponAimDir;
                }
                if (MyEnemy)
                {
                    TowardVec = MyEnemy.CurAimVec;
                }
                break;
            case TypeOfToward.ByCharacterToward:
                switch (MyAvaOwner.CharaToward)
                {
                    case BasicAvatar.CharacterToward.Left:
                        TowardVec = Vector3.left;
                        break;
                    case BasicAvatar.CharacterToward.Right:
                        TowardVec = Vector3.right;
                        break;
                }
                break;
            case TypeOfToward.ByCharacterNegToward:
                switch (MyAvaOwner.CharaToward)
                {
                    case BasicAvatar.CharacterToward.Right:
                        TowardVec = Vector3.left;
                        break;
                    case BasicAvatar.CharacterToward.Left:
                        TowardVec = Vector3.right;
                        break;
                }
                break;
            case TypeOfToward.ByAssignedVec:
                TowardVec = AssignedTowardVec;
                break;
        }
        //进行朝向设置
        SpawnedEffect.SetEffectToward(TowardVec);


        //翻转方式
        switch (FlipTypeWithOwner)
        {
            case TypeOfFlip.NoFlip :
                break;
            case TypeOfFlip.FlipX:
                // Right facing passes 1 and left facing passes 2 to the effect's flip method; the
                // Y flip below uses the same mapping.
                switch (MyAvaOwner.CharaToward)
                {
                    case BasicAvatar.CharacterToward.Right:
                        SpawnedEffect.FlipOnXAxis(1);
                        break;
                    case BasicAvatar.CharacterToward.Left:
                        SpawnedEffect.FlipOnXAxis(2);
                        break;
                }
                break;
            case TypeOfFlip.FlipY:
                switch (MyAvaOwner.CharaToward)
                {
                    case BasicAvatar.CharacterToward.Right:
                        SpawnedEffect.FlipOnYAxis(1);
                        break;
                    case BasicAvatar.CharacterToward.Left:
                        SpawnedEffect.FlipOnYAxis(2);
                        break;
                }
                break;
        }

        //生成时，朝向owner瞄准方向
        if (IfTowardOwnerAimVecOnSpawned)
        {
            if (MyPlayer)
            {
                SpawnedEffect.SetEffectToward(MyPlayer.WeaponAimDir);
            }
            if (MyEnemy)
            {
                SpawnedEffect.SetEffectToward(MyEnemy.CurAimVec);
            }
        }



        //开启同步机制
        if (IfSyncWithOwner)
        {
            // Render order is synced with the owner itself, independent of the chosen spawn
            // anchor.
            SpawnedEffect.SyncRenderSortWithAnObj(MyAvaOwner,RenderSyncType);
        }

        if (IfSyncPosWithSpawnTrans) {
            // Receives the anchor decided above, which is a body anchor on the owner or the
            // assigned transform.
            SpawnedEffect.StarttoFollowTrans(DecidedSpawnTrans);

        }


        if (IfSyncTowardWithSpawnTrans)
        {
            SpawnedEffect.StartToSyncTowardWithTrans(DecidedSpawnTrans);

        }



    }

    public override void FailureAction()
    {
        // With despawn on failure turned off, the effect is left in place and the reference is
        // kept.
        if (IfDespawnOnFailure && SpawnedEffect)
        {
            SpawnedEffect.DisappearSelf();
            SpawnedEffect = null;
        }
    }

    public override void SuspendAction()
    {
        if (IfDespawnOnFailure && SpawnedEffect )
        {
            SpawnedEffect.DisappearSelf();
            SpawnedEffect = null;
        }
    }
}
