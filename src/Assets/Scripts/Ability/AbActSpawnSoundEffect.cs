/*
 * Plays a sound prefab through the audio manager at a spawn point, falling back to the owner's
 * transform, reassigns how the sound plays, and can make it follow that point. A looping play type
 * forces despawn on failure, so failure or suspension stops a loop.
 */
using UnityEngine;
using Pixeye.Unity;

public class AbActSpawnSoundEffect : BasicAbAction
{
    [Header("生成音效")]

    [Tooltip("音效prefab")]
    public GameObject SFXPrefab;

    [Tooltip("指定的生成位置")]
    public Transform SpawnPos;

    protected SoundEffectObj SpawnedSFX;

    [Tooltip("音效是否跟随生成点位")]
    public bool IfFollowSpawnPos;


    [Tooltip("生成的音效重新指定的回收方式")]
    public SoundEffectObj.TypeOfPlay AssignedDespawnType;

    [Tooltip("Act Failure时是否回收")]
    public bool IfDespawnOnFailure;

    protected override bool CheckSpecificExtraCond()
    {

        bool IfPassCheck = true;
        if (SFXPrefab == null)
        {
            IfPassCheck = false;
        }

        return IfPassCheck;

    }//添加条件 无目标不执行

    protected override void ExecuteAction()
    {
        if (SpawnPos == null) {
            // The fallback is written into the field, so later executions reuse the owner's
            // transform.
            SpawnPos =  MyAvaOwner.transform;
        }

        SpawnedSFX = AudioManager.PlaySoundEffect(SFXPrefab, SpawnPos.position);
        SpawnedSFX.AssignPlayType(AssignedDespawnType);
        switch (AssignedDespawnType) {
            case SoundEffectObj.TypeOfPlay.Loop:
                // This overwrites the inspector value for the rest of the component's life once a
                // loop has been played.
                IfDespawnOnFailure = true;
                break;
        }
        if (IfFollowSpawnPos) {
            SpawnedSFX.StartToFollowTargetObj(SpawnPos.gameObject);
        }
    }
    public override void FailureAction()
    {
        if (IfDespawnOnFailure && SpawnedSFX)
        {
            SpawnedSFX.StopAndDespawnSFX();
            SpawnedSFX = null;
        }
    }

    public override void SuspendAction()
    {
        if (IfDespawnOnFailure && SpawnedSFX)
        {
            SpawnedSFX.StopAndDespawnSFX();
            SpawnedSFX = null;
        }
    }
}
