/*
 * A loot action that sets its loot class to currency and raises each currency heap by a bonus rate
 * for every kill above a base target, up to a cap.
 */
using UnityEngine;
using DG.Tweening;

namespace RoomActions
{
    public class CurrencyLootByKillNum : RActSpawnLoot
    {
        /// <summary>
        /// 基础目标击杀数
        /// </summary>
        [Header("根据击杀数奖励货币")]
        [Tooltip("基础目标击杀数")] public int BaseTargetKillNum = 7;

        /// <summary>
        /// 每一个击杀 所提升的货币比率
        /// </summary>
        [Tooltip("每一个击杀 所提升的货币比率")] public float ExtraBonusRate = 0.1f;

        /// <summary>
        /// 最高提升比率限制
        /// </summary>
        [Tooltip("最高提升比率限制(提升比率)")] public float MaxBonusRate = 1.5f;

        /// <summary>
        /// 已经决定的提升比率
        /// </summary>
        protected float DecidedBonusRate;

        public override void InitRoomAction(DungeonRoom room)
        {
            // base.InitRoomAction runs first, so FinalLootClass and the switch to assigned values
            // read the Inspector's class, not Currency.
            base.InitRoomAction(room);
            OriginLootClass = LootManager.ClassOfLoot.Currency;
        }

        public override void DecideTheLoot()
        {
            base.DecideTheLoot();
            // The bonus is applied after the base decision, to whatever list it left. With 10
            // kills and the default 7, the rate is 3 × 0.1 = 0.3, and a heap of 50 becomes 50 + 15
            // = 65; the 1.5 cap is reached at 22 kills.
            if(RelativeRoom.TotalKilledEnemyNum > BaseTargetKillNum)
            {
                int offShootingNum = RelativeRoom.TotalKilledEnemyNum - BaseTargetKillNum;
                if(offShootingNum < 0) { offShootingNum = 0; }
                DecidedBonusRate = offShootingNum * ExtraBonusRate;
                if(DecidedBonusRate > MaxBonusRate) { DecidedBonusRate = MaxBonusRate; }
                for(int i = 0; i < LootCurrencyList.Count; i++)
                {
                    LootCurrencyInfo tempInfo = new LootCurrencyInfo();
                    tempInfo.CurrencyType = LootCurrencyList[i].CurrencyType;
                    tempInfo.CurrencyNum = LootCurrencyList[i].CurrencyNum + Mathf.RoundToInt(LootCurrencyList[i].CurrencyNum * DecidedBonusRate);
                    // The list is scaled in place, so each call scales whatever the list holds at
                    // that moment.
                    LootCurrencyList[i] = tempInfo;
                }
            }
        }
    }

    /// <summary>
    /// Adds nothing to RActSpawnLoot and uses its loot rules as they are.
    /// </summary>
    public class NormalRoomBonus : RActSpawnLoot
    {
    }
   
}
