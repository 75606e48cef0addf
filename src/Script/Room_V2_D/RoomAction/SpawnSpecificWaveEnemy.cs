/*
 * Room action that spawns one enemy wave of a dungeon room. InitRoomAction finds this action's
 * position in the room's wave list and collects its child transforms as spawn points.
 * SpawnTheWaveEnemyByEffect builds the enemy list for the current wave level and fixes an enemy ID
 * and a point for each entry. A coroutine then launches one spawn effect per entry at staggered
 * intervals. SpawnEnemyAtEndOfEffect creates each enemy and lowers the pending count; at zero the
 * one-shot completion event fires and the spawning state resets. CheckIfNextWaveOrCleared starts
 * the next wave or clears the room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;

namespace RoomActions {

    public class SpawnSpecificWaveEnemy : BasicRoomAction {
        public delegate void OnSpawnCompleted();
        /// <summary>
        /// Subscribers are invoked once when the wave finishes spawning and are then removed;
        /// InitRoomAction also drops any that are left over.
        /// </summary>
        public event OnSpawnCompleted OnSpawnCompletedEvent;

        /// <summary>
        /// 指示器
        /// </summary>
        [HideInInspector]
        public bool IsSpawning;
        /// <summary>
        /// 该项是否属于一个波次中的前几项
        /// </summary>
        [HeaderAttribute("普通房生成敌人相关")]
        [Tooltip("是否属于连续波次中的一波")]
        public bool IfBelongToContinWaves = true;

        /// <summary>
        /// Set each time spawn info is decided, from the generator's current enemy wave level.
        /// </summary>
        [HideInInspector]
        public LevelOfWave CurWaveLv;
        [Tooltip("生成该波所需的当前波次等级")]
        public LevelOfWave NeedOfCurWaveLv;

        /// <summary>
        /// 生成敌人相关
        /// </summary>
        protected List<Transform> RoomSpawnTransList = new List<Transform>();
        [HideInInspector]
        public Transform RoomSpawnEnemyTransParent;
        /// <summary>
        /// Copied from the dungeon generator in InitRoomAction; while it is null,
        /// SpawnTheWaveEnemyByEffect does nothing.
        /// </summary>
        protected GameObject EnemySpawnEffectPre;
        /// <summary>
        /// 当前敌人生成位置可用列表
        /// </summary>
        protected List<Transform> CurCanUseSpawnTrans = new List<Transform>();

        /// <summary>
        /// 敌人波次信息
        /// Lv1
        /// </summary>
        [FoldoutAttribute("敌人波次信息", true)]
        [Tooltip("Lv1基本波次 敌人的信息")]
        public List<SpawnEnemyInfo> BaseWaveEnemyInfoList = new List<SpawnEnemyInfo>();
        /// <summary>
        /// Lv2波次
        /// </summary>
        [Tooltip("Lv2波次 附加的敌人")]
        public List<SpawnEnemyInfo> Lv2ExtraEnemyInfoList = new List<SpawnEnemyInfo>();
        /// <summary>
        /// Lv3波次
        /// </summary>
        [Tooltip("Lv3波次 附加的敌人")]
        public List<SpawnEnemyInfo> Lv3ExtraEnemyInfoList = new List<SpawnEnemyInfo>();
        /// <summary>
        /// Lv4波次
        /// </summary>
        [Tooltip("Lv4波次 附加的敌人")]
        [FoldoutAttribute("敌人波次信息",false)]
        public List<SpawnEnemyInfo> Lv4ExtraEnemyInfoList = new List<SpawnEnemyInfo>();
        /// <summary>
        /// 当前波次的生成信息
        /// </summary>
        [HideInInspector]
        public List<SpawnEnemyInfo> SpawnInfoByWaveLv = new List<SpawnEnemyInfo>();
        /// <summary>
        /// 最终生成信息
        /// 定格了 生成点 和 生成 enemyID
        /// </summary>        
        public List<FinalConfirmedSpawnInfo> FinalEnemySpawnInfo = new List<FinalConfirmedSpawnInfo>();

        /// <summary>
        /// 敌人生成时候 相邻两个停顿时间
        /// </summary>
        [HideInInspector]
        public float SpawnBreakBaseTime = 0.33f;

        /// <summary>
        /// Handle of the running spawn coroutine, kept so StopSpawnEnemy can halt it.
        /// </summary>
        protected Coroutine m_SpawnEnemyCoro;

        /// <summary>
        /// 敌人生成相关
        /// 完成后行动相关
        /// </summary>
        [Tooltip("触发下一波敌人 所需剩余敌人个数")]
        [HeaderAttribute("触发该房间下一波相关")]
        public int TriggerNextWaveEnemyNum = 1;

        /// <summary>
        /// 指示当前最后一个生成的敌人实例
        /// </summary>
        [HideInInspector]
        public int CurSpawningEnemyIndex;
        /// <summary>
        /// 波次序号
        /// </summary>
        [HideInInspector]
        public int WaveIndex = -1;
        /// <summary>
        /// 指示器
        /// </summary>
        [HideInInspector]
        public bool IsTheLastOneOfThisWave;

        protected Enemy tempSpawnedEnemy;
        /// <summary>
        /// Enemies this action created in the current wave; the list is cleared when a wave starts
        /// spawning and pruned by OnMyEnemyDie.
        /// </summary>
        [HideInInspector]
        public List<Enemy> SpawnedEnemyThisWave;

        [Tooltip("生成时是否自动指定玩家作为目标")]
        public bool IfAutoAssignPlayerTarget;

        /// <summary>
        /// Set by StopSpawnEnemy so that effects still playing create no enemy; it is reset when a
        /// new wave starts.
        /// </summary>
        protected bool IfHasBeenSuspended;

        public override void InitRoomAction(DungeonRoom room) {
            base.InitRoomAction(room);
            // WaveIndex becomes this action's position in the room's wave list, so the third entry
            // gives 2. It stays -1 if this action is not in the list.
            for(int i = 0;i < RelativeRoom.DecidedSpawnWaveEActList.Count;i++) {
                if(RelativeRoom.DecidedSpawnWaveEActList[i] == this) {
                    WaveIndex = i;
                    break;
                }
            }
            InitSpawnTrans();

            EnemySpawnEffectPre = MMDungeonGenerator.MMDGIns.EnemySpawnEffectPre;

            OnSpawnCompletedEvent = null;

            // A threshold of zero or less is raised to 1.
            if (TriggerNextWaveEnemyNum <= 0) {
                TriggerNextWaveEnemyNum = 1;
            }
            // Pre-fills the list with the Lv1 entries; DecideEnemySpawnInfoByWaveLv rebuilds it
            // when a wave is actually spawned.
            SpawnInfoByWaveLv.Clear();
            for(int i = 0;i < BaseWaveEnemyInfoList.Count; i++) {
                SpawnInfoByWaveLv.Add(BaseWaveEnemyInfoList[i]);
            }
        }

        /// <summary>
        /// Every direct child of this object is a spawn point, in hierarchy order.
        /// </summary>
        protected virtual void InitSpawnTrans() {
            RoomSpawnEnemyTransParent = this.transform;
            RoomSpawnTransList.Clear();
            for (int i = 0; i < RoomSpawnEnemyTransParent.childCount; i++) {
                RoomSpawnTransList.Add(RoomSpawnEnemyTransParent.GetChild(i));
            }
            InitCurCanUseSpawnTrans();
        }

        /// <summary>
        /// Refills the pool of unused points with every spawn point; RandomASpawnPos draws from
        /// this pool without repeats.
        /// </summary>
        void InitCurCanUseSpawnTrans() {
            CurCanUseSpawnTrans.Clear();
            for (int i = 0; i < RoomSpawnTransList.Count; i++) {
                CurCanUseSpawnTrans.Add(RoomSpawnTransList[i]);
            }
        }

        /// <summary>
        /// Refreshes the global wave level, rebuilds the enemy list cumulatively and fixes an ID
        /// and a point per entry. For example, at Lv3 the list is the base entries, then the Lv2
        /// extras, then the Lv3 extras; with 2, 1 and 1 entries that makes 4 spawns.
        /// </summary>
        protected virtual void DecideEnemySpawnInfoByWaveLv() {
            MMDungeonGenerator.MMDGIns.UpdateEnemyWaveLvByClearRoomNum();
            CurWaveLv = MMDungeonGenerator.MMDGIns.CurEnemyWaveLevel;
            SpawnInfoByWaveLv.Clear();
            for(int i = 0; i < BaseWaveEnemyInfoList.Count; i++) {
                SpawnInfoByWaveLv.Add(BaseWaveEnemyInfoList[i]);
            }
            switch (CurWaveLv) {
                case LevelOfWave.Lv1:
                    break;
                case LevelOfWave.Lv2:
                    AddLvWaveExtraEnemy(LevelOfWave.Lv2);
                    break;
                case LevelOfWave.Lv3:
                    AddLvWaveExtraEnemy(LevelOfWave.Lv2);
                    AddLvWaveExtraEnemy(LevelOfWave.Lv3);
                    break;
                case LevelOfWave.Lv4:
                    AddLvWaveExtraEnemy(LevelOfWave.Lv2);
                    AddLvWaveExtraEnemy(LevelOfWave.Lv3);
                    AddLvWaveExtraEnemy(LevelOfWave.Lv4);
                    break;
            }
            FinalEnemySpawnInfo.Clear();
            for(int i = 0; i < SpawnInfoByWaveLv.Count; i++) {
                FinalConfirmedSpawnInfo tempF;
                tempF = new FinalConfirmedSpawnInfo();
                // Non-fixed entries ask the generator for an ID matching their job and class, and
                // fixed entries use their configured EnemyID. Both kinds take a random point.
                if (!(SpawnInfoByWaveLv[i].IfFixedEnemyPrefab)) {
                    int spawnEnemyID = MMDungeonGenerator.MMDGIns.GetEnemyIDByAssginedJob(
                        SpawnInfoByWaveLv[i].EnemyJob, SpawnInfoByWaveLv[i].EnemyClass);
                    tempF.EnemyID = spawnEnemyID;
                    tempF.Pos = RandomASpawnPos();
                }else {
                    //选择的类型具体指定了 生成的预制体为哪个
                    tempF.EnemyID = SpawnInfoByWaveLv[i].EnemyID;
                    tempF.Pos = RandomASpawnPos();
                }
                FinalEnemySpawnInfo.Add(tempF);
            }
            // Points were used up while deciding, so the pool is refilled for the next draw.
            InitCurCanUseSpawnTrans();
        }

        /// <summary>
        /// Appends one level's extra list to SpawnInfoByWaveLv; a level without a case adds
        /// nothing, because tempList starts empty.
        /// </summary>
        protected void AddLvWaveExtraEnemy(LevelOfWave waveLv) {
            List<SpawnEnemyInfo> tempList = new List<SpawnEnemyInfo>();
            switch (waveLv) {
                case LevelOfWave.Lv2:
                    tempList = Lv2ExtraEnemyInfoList;
                    break;
                case LevelOfWave.Lv3:
                    tempList = Lv3ExtraEnemyInfoList;
                    break;
                case LevelOfWave.Lv4:
                    tempList = Lv4ExtraEnemyInfoList;
                    break;
            }
            for(int i = 0; i < tempList.Count; i++) {
                SpawnInfoByWaveLv.Add(tempList[i]);
            }
        }

        /// <summary>
        /// 随机生成存储原点 从可用列表中 取一个点
        /// </summary>
        /// <returns></returns>
        protected Transform RandomASpawnPos() {
            // With no child spawn points, null is returned and the spawn loop skips that entry.
            if (RoomSpawnTransList.Count == 0) {
                return null;
            }

            Transform resTrans = RoomSpawnTransList[0];
            
            // Points are drawn without repeats until the pool is empty, after which any point may
            // repeat. For example, 3 points and 5 entries give 3 distinct points, then 2 random
            // picks from all 3.
            if(CurCanUseSpawnTrans.Count > 0) {
                resTrans = CurCanUseSpawnTrans[UnityEngine.Random.Range(0, CurCanUseSpawnTrans.Count)];
                CurCanUseSpawnTrans.Remove(resTrans);
            }else {
                resTrans = RoomSpawnTransList[UnityEngine.Random.Range(0, RoomSpawnTransList.Count)];
            }
            return resTrans;
        }

        /// <summary>
        /// Returns early when the spawn effect is missing or a spawn is already running, so a
        /// second call cannot start a duplicate coroutine.
        /// </summary>
        public virtual void SpawnTheWaveEnemyByEffect() {
            if(EnemySpawnEffectPre == null || IsSpawning) {
                return;
            }

            // The room recomputes its wave count before this wave's enemy list is decided.
            RelativeRoom.DecideTotalEnemyWaveByCurWaveLv();
            DecideEnemySpawnInfoByWaveLv();
            //进行生成
            if (FinalEnemySpawnInfo.Count > 0) {
                IfHasBeenSuspended = false;
                m_SpawnEnemyCoro = StartCoroutine(BreakSpawnEnemyByEffect());
                // Only actions marked as part of continuous waves advance the room's wave counter.
                if (IfBelongToContinWaves) {
                    RelativeRoom.CurEnemyWaveIndex++;
                }
                // The room counts as uncleared once this wave starts spawning.
                RelativeRoom.IsCleared = false;
            } else {
                //该波次无生成项 可能是编辑问题，直接跳过
                //跳转到下一波次
                if (OnSpawnCompletedEvent != null) {
                    // With no entries, the wave completes at once, so listeners still get their
                    // single call.
                    OnSpawnCompletedEvent();
                    OnSpawnCompletedEvent = null;
                }
                OnSpawnWaveEnemyCompleted();
            }
        }

        protected virtual IEnumerator BreakSpawnEnemyByEffect() {
            IsSpawning = true;
            IsTheLastOneOfThisWave = false;
            SpawnedEnemyThisWave.Clear();
            // Resets the unused-point pool; the points already stored in FinalEnemySpawnInfo are
            // not changed.
            InitCurCanUseSpawnTrans();
            for (int i = 0; i < FinalEnemySpawnInfo.Count; i++) {
                // Entries with no point or with an EnemyID of 0 launch no effect and are not
                // counted.
                if (FinalEnemySpawnInfo[i].Pos != null) {
                    if(FinalEnemySpawnInfo[i].EnemyID != 0) {
                        // CurSpawningEnemyIndex counts launched effects whose enemy has not been
                        // created yet.
                        CurSpawningEnemyIndex++;
                        SpawnEnemyShowEffect(FinalEnemySpawnInfo[i].Pos.position, RelativeRoom, FinalEnemySpawnInfo[i].EnemyID);
                    }
                }
                //记录 目标生成时间
                float time = i < SpawnInfoByWaveLv.Count - 1 ? SpawnBreakBaseTime : 0;
                // Waits SpawnBreakBaseTime between entries and 0 after the last one; with 4
                // entries and 0.33 s that is three pauses, about 1 s in total.
                yield return new WaitForSeconds(time);
            }
            // If no effect was launched, or every effect has already produced its enemy, the wave
            // completes here. Otherwise the last SpawnEnemyAtEndOfEffect call completes it.
            if (IsSpawning && CurSpawningEnemyIndex <= 0) {
                if (OnSpawnCompletedEvent != null) {
                    OnSpawnCompletedEvent();
                    OnSpawnCompletedEvent = null;
                }
                OnSpawnWaveEnemyCompleted();
            }
        }

        /// <summary>
        /// 生成 敌人生成特效 并进行 传参
        /// 生成特效 让特效播放完结时 自动生成敌人实体
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="room"></param>
        /// <param name="enemyID"></param>
        public void SpawnEnemyShowEffect( Vector3 pos,DungeonRoom room,int enemyID) {
            // The effect is taken from the pool, placed at the point, and given this action and
            // the enemy ID.
            EnemySpawnEffect tempE = EffectPool.Spawn(EnemySpawnEffectPre).GetComponent<EnemySpawnEffect>();
            tempE.transform.position = pos;
            tempE.AssignRelativeObj(this, enemyID);
        }

        /// <summary>
        /// Creates the enemy for one finished spawn effect, binds it to the room and to this
        /// action, readies it and records it for this wave.
        /// </summary>
        public virtual void SpawnEnemyAtEndOfEffect(EnemySpawnEffect effect,int enemyID,Transform trans) {
            // No enemy is made if the room forbids new spawns, is already cleared, or the wave was
            // suspended; in those cases the pending count is left unchanged.
            if(!RelativeRoom.SpawnNewEnemyPermission || RelativeRoom.IsCleared) {
                return;
            }
            if(IfHasBeenSuspended) {
                return;
            }            
            //生成敌人 
            tempSpawnedEnemy = MetalMindGameManager.GMInstance.SpawnEnemyByID(enemyID, trans.position);
            tempSpawnedEnemy.AssignEnemyRelatedRoom(RelativeRoom);
            tempSpawnedEnemy.AssignRoomActRelation(this);
            tempSpawnedEnemy.ActiveAndGetReady();
            if (IfAutoAssignPlayerTarget) {
                // When IfAutoAssignPlayerTarget is set, the player avatar becomes the enemy's
                // target right away.
                tempSpawnedEnemy.ForceToGetAvaAsTarget(MetalMindGameManager.PlayerSc);
            }
            SpawnedEnemyThisWave.Add(tempSpawnedEnemy);
            
            // When the pending count reaches zero, the last enemy is out: the completion event
            // fires once and the spawning state resets.
            CurSpawningEnemyIndex--;
            if (CurSpawningEnemyIndex <= 0) {
                if (OnSpawnCompletedEvent != null) {
                    OnSpawnCompletedEvent();
                    OnSpawnCompletedEvent = null;
                }
                OnSpawnWaveEnemyCompleted();
            }
        }


        /// <summary>
        /// (Test)
        /// 使用 Prefab 生成敌人角色实体
        /// </summary>
        /// <param name="prefab"></param>
        /// <param name="spawnPos"></param>
        public Enemy SpawnEnemyByPrefab( GameObject prefab, Vector3 spawnPos) {
            // A null prefab yields null. Otherwise the enemy comes from the pool, is moved to the
            // point and initialised, with no room or action binding.
            if(prefab == null) {
                return null;
            }
            Transform tempNew = EnemyPool.Spawn(prefab);
            Enemy tempEnemy = tempNew.GetComponent<Enemy>();
            //位置摆正
            tempEnemy.WarpEnemyPosition(spawnPos); 
            tempEnemy.InitAvatar();
            return tempEnemy;
        }




        /// <summary>
        /// 当前这一组 生成道具完毕
        /// </summary>
        protected virtual void OnSpawnWaveEnemyCompleted() {
            // Clears the spawning flag and the pending count so the next SpawnTheWaveEnemyByEffect
            // call can start; subclasses can extend this.
            IsSpawning = false;
            CurSpawningEnemyIndex = 0;
        }

        /// <summary>
        /// 被Enemy 指定回调
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnMyEnemyDie(Enemy e) {
            // Only enemies recorded for this wave are removed; any other enemy is ignored.
            if (SpawnedEnemyThisWave.Contains(e)) {
                SpawnedEnemyThisWave.Remove(e);
            }
        }

        /// <summary>
        /// Decides what follows this wave from the room's alive enemy count. For example, with
        /// TriggerNextWaveEnemyNum 1, WaveIndex 0 of three waves and one enemy alive, wave 1
        /// starts; that wave's own IsSpawning guard prevents a repeated start.
        /// </summary>
        protected virtual void CheckIfNextWaveOrCleared() {
            //如果有一项正在生成 则不检测后续执行
            int temp = 0;
            // Any wave action of the room that is still spawning postpones the whole check.
            for(int i = 0;i < RelativeRoom.DecidedSpawnWaveEActList.Count; i++) {
                if (RelativeRoom.DecidedSpawnWaveEActList[i].IsSpawning) {
                    temp++;
                }
            }
            if(temp > 0) {
                //有正在生成事项
                return;
            }
            //房间类的情况来判断
            if(RelativeRoom.CurRoomAliveEnemyList.Count <= TriggerNextWaveEnemyNum &&
                WaveIndex < RelativeRoom.DecidedSpawnWaveEActList.Count - 1) {
                //下一波没有全部生成
                RelativeRoom.DecidedSpawnWaveEActList[WaveIndex + 1].SpawnTheWaveEnemyByEffect();
            }
            // The room is cleared only when no enemy is alive and this action is the last wave in
            // the list.
            if(RelativeRoom.CurRoomAliveEnemyList.Count == 0 &&
                WaveIndex == RelativeRoom.DecidedSpawnWaveEActList.Count - 1) {
                RelativeRoom.ClearThisRoom();
            }
        }

        /// <summary>
        /// 停止生成敌人的方法
        /// </summary>
        public virtual void StopSpawnEnemy() {            
            // Stops the coroutine if one was started and marks the wave suspended, so effects
            // already playing create no enemy.
            if(m_SpawnEnemyCoro != null) {
                StopCoroutine(m_SpawnEnemyCoro);
            }
            IsSpawning = false;
            IfHasBeenSuspended = true;
        }

        /// <summary>
        /// Per-entry spawn decision: the enemy ID and the point chosen when the wave is decided.
        /// </summary>
        [Serializable]
        public struct FinalConfirmedSpawnInfo {
            public int EnemyID;
            public Transform Pos;
        }

        /// <summary>
        /// Levels are cumulative: each level spawns its own extra list plus the lists of every
        /// lower level.
        /// </summary>
        public enum LevelOfWave {
            Lv1 = 0,
            Lv2 = 1,
            Lv3 = 2,
            Lv4 = 3
        }
        /// <summary>
        /// Editor entry for one enemy: a job and class that the generator resolves to an ID, or a
        /// fixed EnemyID when IfFixedEnemyPrefab is set.
        /// </summary>
        [Serializable]
        public struct SpawnEnemyInfo {
            [Tooltip("指定的敌人职责")]
            public Enemy.JobOfEnemy EnemyJob;
            [Tooltip("指定的敌人类型")]
            public Enemy.TotalClassOfEnermy EnemyClass;
            [Tooltip("是否固定敌人ID")]
            public bool IfFixedEnemyPrefab;
            public int EnemyID;
            [Tooltip("是否固定生成位置")]
            public bool IfFixedSpawnPos;
            public Transform SpawnPos;
        }
    }
}
