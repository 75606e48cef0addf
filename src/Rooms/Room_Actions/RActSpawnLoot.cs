/*
 * Decides and spawns the loot box a room drops. InitRoomAction fixes the loot class, trims the
 * Inspector lists to their maximum counts and takes the currency base ranges from LootManager.
 * DecideTheLoot then fills the equipment, chip or currency list, either by LootManager's rules or
 * by keeping the assigned values. SpawnDecidedLoot can move the drop point near the player, falls
 * back to currency when the chosen list is empty, spawns the box through LootManager, passes this
 * action to it and marks the room on the little map.
 */
using UnityEngine;
using System.Collections.Generic;

public class RActSpawnLoot : RoomActions.BasicRoomAction
{
    [System.Serializable]
    public struct LootCurrencyInfo
    {
        public CurrencyMng.TypeOfCurrency CurrencyType;
        public int CurrencyNum;
    }

    public enum TypeOfLootDecision
    {
        /// <summary>
        /// 使用LootManager的规则来决定掉落
        /// </summary>
        ByLootMngRule,
        /// <summary>
        /// 直接设置掉落类型
        /// </summary>
        ByAssinedValue
    }

    /// <summary>
    /// Set only when the room's class is Normal; AdjustCurrencyNumAsNormalRoomLoot does nothing
    /// while it is null.
    /// </summary>
    protected NormalDungRoom RelativeNRoom;//非正常房间时为空
    /// <summary>
    /// 战利品掉落逻辑
    /// </summary>
    [Tooltip("Loot掉落方式")] public TypeOfLootDecision LootDecisionType = TypeOfLootDecision.ByLootMngRule;

    [Tooltip("战利箱掉落位置")] public Transform LootBoxDropPos;

    /// <summary>
    /// When true, SpawnDecidedLoot first tries to move LootBoxDropPos to a walkable point near the
    /// player.
    /// </summary>
    [Tooltip("")] public bool DropNearPlayer = false;

    [Tooltip("掉落战利品分类(原定)")] public LootManager.ClassOfLoot OriginLootClass = LootManager.ClassOfLoot.Null;

    /// <summary>
    /// The class actually spawned; it differs from OriginLootClass only when an empty equipment or
    /// chip list forces a currency drop.
    /// </summary>
    public LootManager.ClassOfLoot FinalLootClass;

    [Tooltip("是否手动指定Loot的品质")] public bool IfAssignLootQuality = false;

    [Tooltip("手动指定Loot的品质")] public LootManager.LvOfLootQuality ManualQualityLv;

    /// <summary>
    /// Null until SpawnDecidedLoot spawns a box, and reset to null at the start of each decide and
    /// each spawn.
    /// </summary>
    [HideInInspector] public RoomLootBox SpawnedLootBox;


    [Header("装备")]
    /// <summary>
    /// 最终决定掉落的装备ID（根据时间刷新，尽量严格限制）
    /// </summary>
    [Tooltip("决定的装备Loot的ID")] public List<int> LootEquipmentIDList = new List<int>();

    /// <summary>
    /// 决定掉落的装备数量
    /// </summary>
    [HideInInspector] public int EquipmentLootNum = 1;

    /// <summary>
    /// Upper bound used in InitRoomAction to clamp EquipmentLootNum and to trim
    /// LootEquipmentIDList.
    /// </summary>
    [HideInInspector] public int MaxEquipmentNum = 1;

    [Header("被动")]
    /// <summary>
    /// 最终决定掉落的被动能力ID
    /// </summary>
    [Tooltip("决定的被动(芯片)Loot的ID")] public List<int> LootPAbIDList = new List<int>();


    /// <summary>
    /// 决定掉落的被动数量
    /// </summary>
    [HideInInspector] public int PAbLootNum = 1;

    /// <summary>
    /// Upper bound used in InitRoomAction to clamp PAbLootNum and to trim LootPAbIDList.
    /// </summary>
    [HideInInspector] public int MaxPAbNum = 1;

    [Header("货币")]
    /// <summary>
    /// 最终决定掉落的货币（包含类型和数量）
    /// </summary>
    public List<LootCurrencyInfo> LootCurrencyList = new List<LootCurrencyInfo>();

    /// <summary>
    /// 决定掉落的货币堆数
    /// </summary>
    [HideInInspector] public int MaxCurrencyHeapNum = 1;//货币堆数


    /// <summary>
    /// A reused scratch value. Because LootCurrencyInfo is a struct, each assignment into
    /// LootCurrencyList copies it, so later edits do not change entries already stored.
    /// </summary>
    protected LootCurrencyInfo TempCurrencyInfo = new LootCurrencyInfo();

    //非正常房间RoomLoot的有关信息
    protected float NRoomHEDropChance = 0.15f;
    /// <summary>
    /// The HE and SM chances are compared against the same random draw in
    /// AdjustCurrencyNumAsNormalRoomLoot, so SM only gets the part of the draw that HE did not
    /// take.
    /// </summary>
    protected float NRoomSMDropChance = 0.50f;
    /// <summary>
    /// Ranges indexed by enemy wave level; InitRoomAction replaces these with LootManager's own
    /// list objects.
    /// </summary>
    protected List<LootManager.CurrencyLootRange> NRoomSMLootBaseValueList = new List<LootManager.CurrencyLootRange>();
    protected List<LootManager.CurrencyLootRange> NRoomSDLootBaseValueList = new List<LootManager.CurrencyLootRange>();
    protected List<LootManager.CurrencyLootRange> NRoomHELootBaseValueList = new List<LootManager.CurrencyLootRange>();
    /// <summary>
    /// Per-kill bonuses, added on top of the random base amount and capped at the matching
    /// UpLimRate times that base.
    /// </summary>
    protected float SMBonus_NormalEnemyKill = 5;
    protected float SMBonus_EliteEnemyKill = 10;
    protected float SDBonus_NormalEnemyKill = 1;
    protected float SDBonus_EliteEnemyKill = 3;
    protected float HEBonus_EliteEnemyKill = 1;
    protected float KillBonusSMUpLimRate = 1;
    protected float KillBonusSDUpLimRate = 0.6f;
    protected float KillBonusHEUpLimRate = 1.4f;

    protected List<Transform> LootSpawnTransList = new List<Transform>();
    protected List<Transform> CanUseSpawnTransList = new List<Transform>();
    /// <summary>
    /// State for the drop-point search in ChooseLootDropPos; m_searchCount is set back to 0 after
    /// each search, so every call gets up to 50 tries.
    /// </summary>
    private bool m_loopflag = true;
    private Vector3 m_endPos = Vector3.zero;
    private Vector3 m_ori = Vector3.zero;
    /// <summary>
    /// Bit masks selecting physics layer 18 for walkable ground and layer 11 for obstacles.
    /// </summary>
    private LayerMask m_WalkableLayer = 1 << 18;
    private LayerMask m_ObsLayer = 1 << 11;
    /// <summary>
    /// How far from the player the probe point used to accept a search direction lies, and the
    /// longest offset along that direction.
    /// </summary>
    private float MaxDis = 5f;
    private int m_searchCount = 0;
    private Vector3 m_playerPos;
    private float curDis;
    private RaycastHit m_rayInfor;

    public override void InitRoomAction(DungeonRoom room)
    {
        base.InitRoomAction(room);

        // A Null class in the Inspector defaults to Currency.
        if(OriginLootClass == LootManager.ClassOfLoot.Null)
        {
            OriginLootClass = LootManager.ClassOfLoot.Currency;
        }

        FinalLootClass = OriginLootClass;

        // Only Normal rooms look up NormalDungRoom, so the normal-room currency rule can apply
        // only there.
        if(RelativeRoom.RoomClass == DungeonRoom.ClassOfRoom.Normal)
        {
            //如果是普通房间
            RelativeNRoom = RelativeRoom.GetComponent<NormalDungRoom>();
        }

        // Clamping to the max runs before both counts are forced to 1 below, so each drop count
        // ends at 1 whatever the Inspector holds.
        if(EquipmentLootNum > MaxEquipmentNum)
        {
            EquipmentLootNum = MaxEquipmentNum;
        }
        if(PAbLootNum > MaxPAbNum)
        {
            PAbLootNum = MaxPAbNum;
        }

        EquipmentLootNum = 1;//这里限制了装备只能掉落一个(影响后面LootEquipmentIDList和MaxEquipmentNum的变化)
        PAbLootNum = 1;

        // Trims from the end until the list holds MaxEquipmentNum entries; for example, 3 IDs with
        // a max of 1 lose two. Chip IDs and currency heaps are trimmed the same way below.
        if(LootEquipmentIDList.Count > MaxEquipmentNum)
        {
            int RemoveNum = LootEquipmentIDList.Count - MaxEquipmentNum;
            for(int i = 0; i < RemoveNum; i++)
            {
                LootEquipmentIDList.Remove(LootEquipmentIDList[LootEquipmentIDList.Count - 1]);//移除不能使用的项
            }
        }
        if(LootPAbIDList.Count > MaxPAbNum)
        {
            int RemoveNum = LootPAbIDList.Count - MaxPAbNum;
            for (int i = 0; i < RemoveNum; i++)
            {
                LootPAbIDList.Remove(LootPAbIDList[LootPAbIDList.Count - 1]);//移除不能使用的项
            }
        }
        if(LootCurrencyList.Count > MaxCurrencyHeapNum)
        {
            int RemoveNum = LootCurrencyList.Count - MaxCurrencyHeapNum;
            for (int i = 0; i < RemoveNum; i++)
            {
                LootCurrencyList.Remove(LootCurrencyList[LootCurrencyList.Count - 1]);//移除不能使用的项
            }
        }

        // Currency drops outside Normal rooms keep the Inspector's LootCurrencyList, because the
        // normal-room currency rule needs RelativeNRoom.
        if(OriginLootClass == LootManager.ClassOfLoot.Currency 
            && RelativeRoom.RoomClass != DungeonRoom.ClassOfRoom.Normal)
        {
            LootDecisionType = TypeOfLootDecision.ByAssinedValue;
        }

        //获取非正常房间基础货币To货币信息
        NRoomSMLootBaseValueList = LootManager.LootMngIns.NRoomSMLootBaseValueList;
        // These assignments take LootManager's list objects themselves, not copies.
        NRoomSDLootBaseValueList = LootManager.LootMngIns.NRoomSDLootBaseValueList;
        NRoomHELootBaseValueList = LootManager.LootMngIns.NRoomHELootBaseValueList;
    }

    /// <summary>
    /// 手动指定货币的数量（针对装备池房间等特殊掉落）
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    public void OverrideCurrencyNum(CurrencyMng.TypeOfCurrency type, int num)
    {
        // Overwrites every heap with the same type and amount while keeping the heap count; an
        // empty list stays empty.
        for (int i = 0; i < LootCurrencyList.Count; i++)
        {
            TempCurrencyInfo.CurrencyType = type;
            TempCurrencyInfo.CurrencyNum = num;
            LootCurrencyList[i] = TempCurrencyInfo;
        }
    }

    /// <summary>
    /// 根据普通房间的完成度和击杀量结算货币
    /// </summary>
    protected void AdjustCurrencyNumAsNormalRoomLoot()
    {
        // Non-normal rooms keep LootCurrencyList unchanged.
        if(RelativeNRoom == null) { return; }

        int baseNum = 0;
        int killBonusNum = 0;
        // The wave level picks the range entry and is lowered to the last index when a list is
        // shorter; for example, level 5 with 3 ranges uses index 2.
        int curWaveLevel = (int)MMDungeonGenerator.MMDGIns.CurEnemyWaveLevel;
        LootManager.CurrencyLootRange curRange;

        // One draw decides the currency. At wave level 0 it is SM when the draw is at most 0.5 and
        // SD otherwise. From level 1 the draw is redone and gives HE at or below 0.15, SM above
        // 0.15 up to 0.5, and SD above that; for example, 0.3 gives SM.
        float chance = Random.Range(0f, 1f);
        bool HEDrop = false;
        if(curWaveLevel >= 1)//波数等级大于两级时开启 海蒙币许可(替换掉合成金属和加密数据)
        {
            chance = Random.Range(0f, 1f);
            if(chance <= NRoomHEDropChance)
            {
                HEDrop = true;
                TempCurrencyInfo.CurrencyType = CurrencyMng.TypeOfCurrency.HammondEmblem;
            }
        }

        if(!HEDrop)
        {
            if (chance <= NRoomSMDropChance)
            {
                TempCurrencyInfo.CurrencyType = CurrencyMng.TypeOfCurrency.SyntheticMetal;
            }
            else
            {
                TempCurrencyInfo.CurrencyType = CurrencyMng.TypeOfCurrency.SecrectData;
            }
        }

        // Each branch adds a kill bonus capped at a multiple of the base. For SM, a base of 20
        // with 4 normal and 1 elite kill gives 4×5 + 1×10 = 30, capped to 20×1 = 20, for 40 in
        // all.
        switch (TempCurrencyInfo.CurrencyType)
        {
            case CurrencyMng.TypeOfCurrency.SyntheticMetal:
                if(curWaveLevel >= NRoomSMLootBaseValueList.Count)
                {
                    curWaveLevel = NRoomSMLootBaseValueList.Count - 1;
                }
                curRange = NRoomSMLootBaseValueList[curWaveLevel];
                // Since the result is stored in an int, this is the integer overload of
                // Random.Range, which excludes UpperLim: limits of 10 and 20 yield 10 to 19.
                baseNum = Random.Range(curRange.LowerLim, curRange.UpperLim);
                killBonusNum = Mathf.RoundToInt(RelativeRoom.TotalKilledNorEnemyNum * SMBonus_NormalEnemyKill
                    + RelativeRoom.TotalKilledEliEnemyNum * SMBonus_EliteEnemyKill);
                if(killBonusNum > (baseNum * KillBonusSMUpLimRate))
                {
                    killBonusNum = Mathf.RoundToInt(baseNum * KillBonusSMUpLimRate);
                }
                baseNum += killBonusNum;
                break;
            case CurrencyMng.TypeOfCurrency.SecrectData:
                if (curWaveLevel >= NRoomSDLootBaseValueList.Count)
                {
                    curWaveLevel = NRoomSDLootBaseValueList.Count - 1;
                }
                curRange = NRoomSDLootBaseValueList[curWaveLevel];
                baseNum = Random.Range(curRange.LowerLim, curRange.UpperLim);
                killBonusNum = Mathf.RoundToInt(RelativeRoom.TotalKilledNorEnemyNum * SDBonus_NormalEnemyKill
                   + RelativeRoom.TotalKilledEliEnemyNum * SDBonus_EliteEnemyKill);
                // The SD bonus is capped at 0.6 × base; for example, a base of 10 caps it at 6.
                if (killBonusNum > (baseNum * KillBonusSDUpLimRate))
                {
                    killBonusNum = Mathf.RoundToInt(baseNum * KillBonusSDUpLimRate);
                }
                baseNum += killBonusNum;
                break;
            case CurrencyMng.TypeOfCurrency.HammondEmblem:
                if (curWaveLevel >= NRoomHELootBaseValueList.Count)
                {
                    curWaveLevel = NRoomHELootBaseValueList.Count - 1;
                }
                curRange = NRoomHELootBaseValueList[curWaveLevel];
                baseNum = Random.Range(curRange.LowerLim, curRange.UpperLim);
                // The HE bonus counts only elite kills, at half weight, and is capped at 1.4 ×
                // base.
                killBonusNum = Mathf.RoundToInt(RelativeRoom.TotalKilledEliEnemyNum/2 * HEBonus_EliteEnemyKill);
                if (killBonusNum > (baseNum * KillBonusHEUpLimRate))
                {
                    killBonusNum = Mathf.RoundToInt(baseNum * KillBonusHEUpLimRate);
                }
                baseNum += killBonusNum;
                break;
        }

        TempCurrencyInfo.CurrencyNum = baseNum;
        // The whole list is replaced by one heap, so a normal room gets exactly one currency heap
        // from this rule.
        LootCurrencyList.Clear();
        LootCurrencyList.Add(TempCurrencyInfo);
    }

    /// <summary>
    /// 确定掉落
    /// </summary>
    public virtual void DecideTheLoot()
    {
        // Drops any box reference left from an earlier spawn before deciding again.
        SpawnedLootBox = null;

        switch (LootDecisionType)
        {
            case TypeOfLootDecision.ByLootMngRule:
                LootManager.LootMngIns.PrepareWorkBeforeDropLoot();//时间过滤

                // LootManager's preparation runs first, then the optional manual quality, then the
                // ID picks, in that order.
                if (IfAssignLootQuality)
                {
                    LootManager.LootMngIns.AssignQualityLvByManual(ManualQualityLv);
                }

                int tempID = 0;
                List<int> tempIDList = new List<int>();
                switch (OriginLootClass)
                {
                    case LootManager.ClassOfLoot.Equipment:
                        // One pick per drop count, which InitRoomAction sets to 1. An ID of 0 is
                        // not kept, so the list can end up empty, and SpawnDecidedLoot then
                        // converts the drop to currency.
                        for (int i = 0; i < EquipmentLootNum; i++)
                        {
                            tempID = LootManager.LootMngIns.DecideEquipmentIDFromTheGenre(LootManager.LimitTypeOfGearDrop.AnyType);
                            tempIDList.Add(tempID);
                        }

                        LootEquipmentIDList.Clear();
                        for (int i = 0; i < tempIDList.Count; i++)
                        {
                            if (tempIDList[i] != 0) { LootEquipmentIDList.Add(tempIDList[i]); }
                        }
                        break;
                    case LootManager.ClassOfLoot.PAb:
                        for (int i = 0; i < PAbLootNum; i++)
                        {
                            tempID = LootManager.LootMngIns.DecidePAbIDFromTheGenre(TalentPAbPoolManager.ClassOfPAbPool.ChipPool);
                            tempIDList.Add(tempID);
                        }
                        LootPAbIDList.Clear();
                        for (int i = 0; i < tempIDList.Count; i++)
                        {
                            if (tempIDList[i] != 0) { LootPAbIDList.Add(tempIDList[i]); }
                        }
                        break;
                    case LootManager.ClassOfLoot.Currency:
                        // Currency is recomputed only for Normal rooms; other rooms keep their
                        // current list.
                        AdjustCurrencyNumAsNormalRoomLoot();
                        break;
                }
                break;
            case TypeOfLootDecision.ByAssinedValue:
                // Assigned values leave every list as set in the Inspector or by
                // OverrideCurrencyNum.
                break;
        }
    }

    /// <summary>
    /// 生成战利箱（在RoomLootBox中设置并生成真正的战利品）
    /// </summary>
    public virtual void SpawnDecidedLoot()
    {
        // The search moves the LootBoxDropPos transform itself, so a later call starts from the
        // moved point.
        if (DropNearPlayer)
        {
            ChooseLootDropPos();
        }

        SpawnedLootBox = null;

        // Without a drop point no box is spawned, and SpawnedLootBox stays null.
        if (LootBoxDropPos == null) { return; }

        // FinalLootClass is reset on each call, so a conversion from an earlier call does not
        // carry over.
        FinalLootClass = OriginLootClass;

		//如果本来设定的Loot类型 下面的列表为空时，简单直接的添加一点货币
        bool convertFlag = false;
        switch (OriginLootClass)
        {
            case LootManager.ClassOfLoot.Equipment:
                if (LootEquipmentIDList.Count == 0)
                {
                    FinalLootClass = LootManager.ClassOfLoot.Currency;
                    convertFlag = true;
                }
                break;
            case LootManager.ClassOfLoot.PAb:
                if (LootPAbIDList.Count == 0)
                {
                    FinalLootClass = LootManager.ClassOfLoot.Currency;
                    convertFlag = true;
                }
                break;
        }

        // The fallback replaces the list with one heap of 1.5 times a random base amount, SM or SD
        // with even odds. Mathf.RoundToInt rounds halves to even, so a roll of 15 gives 22.5 and
        // then 22.
        if(convertFlag)
        {
            LootCurrencyList.Clear();
            int curWaveLevel = (int)MMDungeonGenerator.MMDGIns.CurEnemyWaveLevel;
            LootManager.CurrencyLootRange curRange;
            LootCurrencyInfo curInfo = new LootCurrencyInfo();
            if(Random.value >= 0.5f)
            {
                curRange = NRoomSMLootBaseValueList[curWaveLevel];
                curInfo.CurrencyNum = Mathf.RoundToInt(Random.Range(curRange.LowerLim, curRange.UpperLim) * 1.5f);
                curInfo.CurrencyType = CurrencyMng.TypeOfCurrency.SyntheticMetal;
            }
            else
            {
                curRange = NRoomSDLootBaseValueList[curWaveLevel];
                curInfo.CurrencyNum = Mathf.RoundToInt(Random.Range(curRange.LowerLim, curRange.UpperLim) * 1.5f);
                curInfo.CurrencyType = CurrencyMng.TypeOfCurrency.SecrectData;
            }
            LootCurrencyList.Add(curInfo);
        }

        // LootManager spawns a box of the final class, and the box is then given this action,
        // whose lists hold the decided contents.
        SpawnedLootBox = LootManager.LootMngIns.SpawnLootBox(FinalLootClass, LootBoxDropPos.position);
        SpawnedLootBox.InitLootBox(this);

        // An under room whose portal links to another room shows the box icon on that linked room;
        // every other case marks this room.
        if(RelativeRoom.RoomClass == DungeonRoom.ClassOfRoom.UnderRoom
            && RelativeRoom.URPortal && RelativeRoom.URPortal.LinkedRoom)
        {
            LittleMapManager.ChangeMapIcon(RelativeRoom.URPortal.LinkedRoom,
                LittleMapManager.RoomIconType.LootBox, LittleMapManager.ActionType.Add);
        }
        else
        {
            LittleMapManager.ChangeMapIcon(RelativeRoom,
                LittleMapManager.RoomIconType.LootBox, LittleMapManager.ActionType.Add);
        }

    }

    /// <summary>
    /// 选择近处的掉落点位
    /// </summary>
    protected void ChooseLootDropPos()
    {
        // Leaves the drop point where it is when no spot is found within 50 tries, with direction
        // retries counted among them.
        if (!LootBoxDropPos) { return; }

        m_endPos = LootBoxDropPos.position;
        m_playerPos = MetalMindGameManager.PlayerSc.transform.position;
        bool reSearch = true;//重新确定方向flag
        while (m_loopflag && m_searchCount < 50)
        {
            m_searchCount++;
            if(reSearch)
            {
                // Picks a random unit direction in the XY plane. A probe point MaxDis along it is
                // cast at from z = -3 toward +Z over 8 units, and the direction is kept only if
                // the ground hit belongs to the player's room; when the player has no room, any
                // walkable hit is accepted.
                m_ori = Random.insideUnitCircle.normalized;
                reSearch = false;
                curDis = MaxDis;
                var BigRayPos = m_playerPos + (m_ori * curDis);
                BigRayPos = new Vector3(BigRayPos.x, BigRayPos.y, -3f);
                bool ztest = Physics.Raycast(BigRayPos, Vector3.forward, out m_rayInfor, 8, m_WalkableLayer);

                if ((ztest && MetalMindGameManager.PlayerSc.RelativeDungRoom
                    && !MetalMindGameManager.PlayerSc.RelativeDungRoom.RoomGroundCollList.Contains(m_rayInfor.collider)) || !ztest)
                {
                    reSearch = true;
                    continue;
                }
            }

            // The candidate lies a random distance below curDis along the direction, plus up to 5
            // units to either side; the cross product with Vector3.forward gives the sideways axis
            // in the XY plane.
            Vector3 offSet = Random.Range(0, curDis) * m_ori;
            Vector3 squOffset = Random.Range(-5f, 5f) * Vector3.Cross(m_ori, Vector3.forward);
            m_endPos = m_playerPos + offSet + squOffset;
            // Accepted only over the player's room ground with no obstacle within the player's
            // capsule radius plus 0.1; otherwise the loop tries another point along the same
            // direction.
            if (Physics.Raycast(m_endPos + new Vector3(0f, 0f, -3f), Vector3.forward, out m_rayInfor, 8, m_WalkableLayer)
                && MetalMindGameManager.PlayerSc.RelativeDungRoom.RoomGroundCollList.Contains(m_rayInfor.collider)
                && !Physics.CheckSphere(m_endPos, MetalMindGameManager.PlayerSc.RigiCollider.GetComponent<CapsuleCollider>().radius + 0.1f, m_ObsLayer))
            {
                LootBoxDropPos.transform.position = m_endPos;
                break;
            }
        }
        m_searchCount = 0;
    }


}
