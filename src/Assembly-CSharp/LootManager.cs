/*
 * Decides what loot drops, spawns and tracks the boxes that carry it, and opens the loot and
 * merchant lists through LootInfoMng. At Start a pipe-separated genre table is read into per-genre
 * lists of ability (PAb) and equipment IDs, which are merged into not-yet-dropped pools. Before
 * each drop, PrepareWorkBeforeDropLoot ranks the six genres by how many of the player's equipped
 * items and active talents belong to each, picks a genre with rank-weighted odds and rolls a
 * quality level. DecideEquipmentIDFromTheGenre or DecidePAbIDFromTheGenre then read those choices,
 * pick an ID and move it from the not-dropped to the dropped list. The static helpers and the
 * Recover and Ban methods edit the same pools, and ResetAllLootSituation despawns every tracked
 * box and rebuilds the pools.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;
using System.Linq;

/// <summary>
/// Scene singleton: Awake stores the instance in LootMngIns, and the static methods read it, so
/// they need Awake to have run first.
/// </summary>
public class LootManager : MonoBehaviour
{
    /// <summary>
    /// Kind of loot a box holds; SpawnLootBox maps Equipment, PAb and Currency to a prefab and
    /// returns null for Null.
    /// </summary>
    public enum ClassOfLoot
    {
        Null,
        Equipment,
        PAb,
        Currency
    }

    /// <summary>
    /// Odds used when picking the drop genre; the rule is stored in CurrentDropRule, and the actual
    /// split is in DecideDropFromWhichGenre.
    /// </summary>
    public enum RuleOfCurrentDrop
    {
        AllAverage,
        Rule01,//there are two genres having high counts,40% for first,15% for second,and 45% for others
        Rule02,//there are one genre having high count,40% for first,60% for others
        Rule03//only one genre having high count,50 for first,50 for others
    }

    /// <summary>
    /// Any turns the level filter off in SelectIDFromListByLvRule; Lv1 to Lv4 must equal the level
    /// column of the equipment or talent data.
    /// </summary>
    public enum LvOfLootQuality
    {
        Any,
        Lv1,
        Lv2,
        Lv3,
        Lv4
    }

    /// <summary>
    /// Weapon to Core map to 1 to 4, which must equal the equipment ID divided by 10000 (for
    /// example 30012 / 10000 = 3, Engine); AnyType maps to 0 and skips the check.
    /// </summary>
    public enum LimitTypeOfGearDrop
    {
        AnyType,
        Weapon,
        Armor,
        Engine,
        Core
    }

    [System.Serializable]
    public struct PlayerGenreInfo
    {
        public string Name;
        /// <summary>
        /// How many of the player's equipped items and active talents fall in this genre;
        /// recomputed by TotalCheckPlayerGenre.
        /// </summary>
        public int Count;
    }
    [System.Serializable]
    public struct TestDropData
    {
        public string GenreName;
        public int DropedNum;
        /// <summary>
        /// DropedNum divided by the running total of all tallied drops, so the six rates sum to 1
        /// when every tallied name matches a genre.
        /// </summary>
        public float DropRate;
    }
    /// <summary>
    /// Lower and upper bound of a currency amount; InitCurrencyLootData fills three lists with four
    /// of these each.
    /// </summary>
    public struct CurrencyLootRange
    {
        public int LowerLim;
        public int UpperLim;
    }

    /// <summary>
    /// Set in Awake and read by the static helpers CheckEquipIfAvail and UnlockEquipment.
    /// </summary>
    public static LootManager LootMngIns;
    [Tooltip("")]
    public LootInfoListMng LootInfoMng;
    [Tooltip("")]
    public GameObject ELootBoxPre;
    [Tooltip("")]
    public GameObject PAbLootBoxPre;
    [Tooltip("")]
    public GameObject CurrLootBoxPre;

    /// <summary>
    /// Taken from the game manager in Start; SpawnLootBox and RecycleLootBox use it, so they need
    /// Start to have run.
    /// </summary>
    protected SpawnPool ItaObjPool;

    [HideInInspector]
    public Player ThePlayer;

    [Tooltip("")]
    public GameObject ELootListUIBox;
    [Tooltip("")]
    public GameObject PAbLootListUIBox;

   
    /// <summary>
    /// Rows of the genre table split into cells; indices 0 and 1 stay null because parsing starts
    /// at row 2.
    /// </summary>
    private string[][] GenreDataArray = null;
    private string[] GenreLineArray;
    private string[] CurrentGDataArray;

	/// <summary>
	/// Per-genre ID lists; OrganizePerGenreData replaces them with the parsed table columns, and
	/// the genre dictionaries then hold these same list objects.
	/// </summary>
	public List<int> HeatDissPAbIDList=new List<int>();
	private List<int> HeatDissEIDList=new List<int>();
	public List<int> HeatPowerPAbIDList=new List<int>();
	private List<int> HeatPowerEIDList=new List<int>();
	public List<int> ElecPAbIDList=new List<int>();
	private List<int> ElecEIDList=new List<int>();
	public List<int> AmPAbIDList=new List<int>();
	private List<int> AmEIDList=new List<int>();
	public List<int> FortressPAbIDList=new List<int>();
	private List<int> FortressEIDList=new List<int>();
	public List<int> GeneralPAbIDList=new List<int>();
	private List<int> GeneralEIDList=new List<int>();

    /// <summary>
    /// Keyed by the names also used in PlayerGenreInfo.Name. Because they store references to the
    /// per-genre lists, adding to or removing from those lists (ExceptLockedAdvPAbID,
    /// OnUnlockAdvPAb) also changes what the Decide...FromTheGenre methods see.
    /// </summary>
    private Dictionary<string, List<int>> GenrePAbIDDic = new Dictionary<string, List<int>>();
    private Dictionary<string, List<int>> GenreEIDDic = new Dictionary<string, List<int>>();


    /// <summary>
    /// The six genres sorted by Count, highest first; DecideDropFromWhichGenre reads its first
    /// three entries.
    /// </summary>
    public List<PlayerGenreInfo> GenreInfoRankList = new List<PlayerGenreInfo>();
    private PlayerGenreInfo HeatDissGInfo;
    private PlayerGenreInfo HeatPowerGInfo;
    private PlayerGenreInfo ElecGInfo;
    private PlayerGenreInfo AmGInfo;
    private PlayerGenreInfo FortressGInfo;
    private PlayerGenreInfo GeneralGInfo;

    public RuleOfCurrentDrop CurrentDropRule;

    /// <summary>
    /// Key into the genre dictionaries; stays null until DecideDropFromWhichGenre runs, and the
    /// Decide...FromTheGenre methods index the dictionaries with it.
    /// </summary>
    private string DecidedGenreName;

    private List<int> DecidedEIDList = new List<int>();
    public List<int> DecidedPAbIDList = new List<int>();
    public List<int> AllEIDList = new List<int>();
    /// <summary>
    /// An equipment ID moves from HasnotDropedEIDList to DropedEIDList when chosen; the Recover and
    /// Ban methods move it back and forth.
    /// </summary>
    private List<int> DropedEIDList = new List<int>();
    private List<int> HasnotDropedEIDList = new List<int>();
    [HideInInspector]
    public List<int> CurUnlockedEIDList = new List<int>();
    public List<int> CurLockedEIDList = new List<int>();

    [HideInInspector]
    public List<int> AllPAbIDList = new List<int>();
    [HideInInspector]
    public List<int> DropedPAbIDList = new List<int>();
    [HideInInspector]
    public List<int> HasnotDropedPAbIDList = new List<int>();
    [HideInInspector]
    public List<int> AllRandomPAbIDList = new List<int>();
    /// <summary>
    /// Not-dropped abilities split by first digit, 2 for the random pool and 3 for the chip pool;
    /// rebuilt by ClassifyUnDropedPAbList.
    /// </summary>
    private List<int> CanUseRandomPAbList = new List<int>();
    private List<int> CanUseChipPAbList = new List<int>();

    [HideInInspector]
    public LvOfLootQuality DecidedQualityLv;

    /// <summary>
    /// Last roll of DecideTheLootQualityLv, between 0 and 1.
    /// </summary>
    protected float m_RandomQuaLvValue;

    /// <summary>
    /// Not assigned in this class, so it is 0 and every roll reaches at least Lv1.
    /// </summary>
    protected float QuaLv1DecisionValue;
    /// <summary>
    /// Used when the level index matches none of the cases in DecideTheLootQualityLv and no earlier
    /// call changed them.
    /// </summary>
    protected float QuaLv2DecisionValue = 0.6f;
    protected float QuaLv3DecisionValue = 0.85f;
    protected float QuaLv4DecisionValue = 0.95f;

    /// <summary>
    /// Column 5 of the data for equipment 20000, read by GetOriginArmorMass.
    /// </summary>
    [HideInInspector]
    public int OriginArmorMass;

    [HideInInspector]
    public bool IsMerchantOpened;

    public List<CurrencyLootRange> NRoomSMLootBaseValueList = new List<CurrencyLootRange>();
    public List<CurrencyLootRange> NRoomSDLootBaseValueList = new List<CurrencyLootRange>();
    public List<CurrencyLootRange> NRoomHELootBaseValueList = new List<CurrencyLootRange>();

	/// <summary>
	/// Every box spawned through SpawnLootBox and not yet recycled; ResetAllLootSituation despawns
	/// all of them.
	/// </summary>
	public List<RoomLootBox> CurLootBoxThisGame = new List<RoomLootBox>();

    /// <summary>
    /// Resources folder scanned by LoadEquipmentPrefabResources.
    /// </summary>
    protected string EqPrefabPath_Head= "Equipment/InUse";

    [HideInInspector]
    public List<GameObject> AllEqPrefabList = new List<GameObject>();
    /// <summary>
    /// Equipment ID to prefab; the first loaded prefab with a given ID wins.
    /// </summary>
    public Dictionary<int, GameObject> AllEquipmentDict = new Dictionary<int, GameObject>();

    private TestDropData HeatDissTestDropData;
    private TestDropData HeatPowerTestDropData;
    private TestDropData ElecTestDropData;
    private TestDropData AmTestDropData;
    private TestDropData FortressTestDropData;
    private TestDropData GeneralTestDropData;
    /// <summary>
    /// Count of all StatisticsDropData calls, the denominator of every DropRate.
    /// </summary>
    private int CurTotalDropedNum;
    public List<TestDropData> TestDropDataList = new List<TestDropData>();

    void Awake()
    {
        LootMngIns = this;
    }

	/// <summary>
	/// The order matters: the table must be parsed and split for all six genres before
	/// StatisticsEIDAndPAbID merges the lists into the pools.
	/// </summary>
	void Start ()
	{
        ItaObjPool = MetalMindGameManager.GMInstance.InteractObjPool;

        LoadEquipmentPrefabResources();

	    ReadGenreCSV("CSV/BaseData/GenreTable");

	    // Six genres, three table columns each: i*3 gives the start columns 0, 3, 6, 9, 12 and 15.
	    for (int i = 0; i < 6; i++)
	    {
	        int index = i*3;
	        OrganizePerGenreData(index);
	    }

		StatisticsEIDAndPAbID ();
        InitPlayerGenreInfo();

	    InitCurrencyLootData();

	    InitTestDropData();
	}

    /// <summary>
    /// Needs the game manager's player and equipment data; GetOriginArmorMass fails if equipment
    /// 20000 has no data.
    /// </summary>
    public void InitAllData()
    {
        ThePlayer = MetalMindGameManager.PlayerSc;

        GetOriginArmorMass();
    }

	public void ReadGenreCSV(string path)
	{
        TextAsset binAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;

        // Splitting on '\r' alone leaves the '\n' of a CRLF line ending at the start of the next
        // row, which is why OrganizePerGenreData treats column 0 differently.
        GenreLineArray = binAsset.text.Split("\r"[0]);

        // Sized Length-1 while the loop stops at Length-2, so the text after the last '\r' is
        // never parsed; rows 0 and 1 are skipped as well.
        GenreDataArray = new string[GenreLineArray.Length-1][];

        for (int i = 2; i < GenreLineArray.Length-1; i++)
		{
            GenreDataArray[i] = GenreLineArray[i].Split("|"[0]);
		}
	}

    /// <summary>
    /// For a genre starting at column c, column c holds ability IDs and c+1 equipment IDs; blank
    /// cells are skipped, so the two lists can differ in length. Column c+2 is not read.
    /// </summary>
    public void OrganizePerGenreData(int ColumnIndex01)
    {
        List<int> tIntList1 = new List<int>();
        List<int> tIntList2 = new List<int>();

        int t_MMID = 0;

        for (int i = 2; i < GenreLineArray.Length-1; i++)
		{
            CurrentGDataArray = GenreDataArray[i];
            
            string splitParaStr = string.Empty;
            // In column 0 a blank cell still carries the '\n' left by the line split, so blank
            // there means "\n" rather than an empty string; int.Parse accepts the leading '\n' of
            // a filled cell as whitespace.
            if (ColumnIndex01 == 0)
            {
                splitParaStr = string.Format("\n{0}", string.Empty);
            }

            if (CurrentGDataArray[ColumnIndex01] != splitParaStr)
            {
                tIntList1.Add(int.Parse(CurrentGDataArray[ColumnIndex01]));
            }

            if (CurrentGDataArray[ColumnIndex01+1]!=string.Empty)
            {
                t_MMID = int.Parse(CurrentGDataArray[ColumnIndex01 + 1]);
                tIntList2.Add(t_MMID);
            }
		}

        // Start columns other than 0, 3, 6, 9, 12 and 15 parse the cells but store nothing.
        switch (ColumnIndex01)
        {
            case 0:
                HeatDissPAbIDList = tIntList1;
                HeatDissEIDList = tIntList2;
                break;
            case 3:
                HeatPowerPAbIDList = tIntList1;
                HeatPowerEIDList = tIntList2;
                break;
            case 6:
                ElecPAbIDList = tIntList1;
                ElecEIDList = tIntList2;
                break;
            case 9:
                AmPAbIDList = tIntList1;
                AmEIDList = tIntList2;
                break;
            case 12:
                FortressPAbIDList = tIntList1;
                FortressEIDList = tIntList2;
                break;
            case 15:
                GeneralPAbIDList = tIntList1;
                GeneralEIDList = tIntList2;
                break;
        }
    }

    /// <summary>
    /// Both dictionaries map names to the per-genre lists. AllPAbIDList keeps duplicates when an
    /// ability appears in several genres, while AllEIDList drops them; both not-dropped pools start
    /// as full copies.
    /// </summary>
    private void StatisticsEIDAndPAbID()
	{
        GenrePAbIDDic.Clear();
        GenrePAbIDDic.Add("HeatDiss", HeatDissPAbIDList);
        GenrePAbIDDic.Add("HeatPower", HeatPowerPAbIDList);
        GenrePAbIDDic.Add("Elec", ElecPAbIDList);
        GenrePAbIDDic.Add("Am", AmPAbIDList);
        GenrePAbIDDic.Add("Fortress", FortressPAbIDList);
        GenrePAbIDDic.Add("General", GeneralPAbIDList);

        GenreEIDDic.Clear();
        GenreEIDDic.Add("HeatDiss", HeatDissEIDList);
        GenreEIDDic.Add("HeatPower", HeatPowerEIDList);
        GenreEIDDic.Add("Elec", ElecEIDList);
        GenreEIDDic.Add("Am", AmEIDList);
        GenreEIDDic.Add("Fortress", FortressEIDList);
        GenreEIDDic.Add("General", GeneralEIDList);

        AllPAbIDList.Clear();
        foreach (KeyValuePair<string,List<int>> pair in GenrePAbIDDic)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                AllPAbIDList.Add(pair.Value[i]);
            }
        }

        HasnotDropedPAbIDList.Clear();
        foreach (int tEID in AllPAbIDList)
        {
            HasnotDropedPAbIDList.Add(tEID);
        }

        AllEIDList.Clear();
        foreach (KeyValuePair<string,List<int>> pair in GenreEIDDic)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                if (AllEIDList.Contains(pair.Value[i]) == false)
                {
                    AllEIDList.Add(pair.Value[i]);
                }
            }
        }

        HasnotDropedEIDList.Clear();
        foreach (int tEID in AllEIDList)
        {
            HasnotDropedEIDList.Add(tEID);   
        }

        ClassifyUnDropedPAbList();

        // AllRandomPAbIDList is appended to, not cleared, so a second call adds the random-pool
        // IDs again.
        for (int i = 0,listCount=CanUseRandomPAbList.Count; i < listCount; i++)
        {
            AllRandomPAbIDList.Add(CanUseRandomPAbList[i]);
        }
	}

    /// <summary>
    /// Takes locked equipment out of the not-dropped pool only; the genre lists still contain them.
    /// </summary>
    public void ExpectLockedEquipID(List<int> lockedEquipmentID)
    {
        for (int i = 0; i < lockedEquipmentID.Count; i++)
        {
            if (HasnotDropedEIDList.Contains(lockedEquipmentID[i]))
            {
                HasnotDropedEIDList.Remove(lockedEquipmentID[i]);
            }
        }
    }

    /// <summary>
    /// Reads the first decimal digit: 21004 goes to the random list, 30017 to the chip list, and
    /// any other leading digit to neither.
    /// </summary>
    private void ClassifyUnDropedPAbList()
    {
        CanUseRandomPAbList.Clear();
        CanUseChipPAbList.Clear();

        for (int i = 0; i < HasnotDropedPAbIDList.Count; i++)
        {
            string tIDStr = HasnotDropedPAbIDList[i].ToString();
            switch (tIDStr[0].ToString())
            {
                //random ability
                case "2":
                    CanUseRandomPAbList.Add(HasnotDropedPAbIDList[i]);
                    break;
                //chip ability
                case "3":
                    CanUseChipPAbList.Add(HasnotDropedPAbIDList[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// The thousands digit picks the genre: 23456 % 10000 = 3456, / 1000 = 3, so it leaves
    /// ElecPAbIDList and, through the shared list, GenrePAbIDDic. Digits 6 to 9 only leave the
    /// not-dropped pool.
    /// </summary>
    public void ExceptLockedAdvPAbID(List<int> lockedAdvTalentID)
    {
        int tType = 0;
        for (int i = 0; i < lockedAdvTalentID.Count; i++)
        {
            tType = (lockedAdvTalentID[i]%10000)/1000;
            switch (tType)
            {
                case 0:
                    GeneralPAbIDList.Remove(lockedAdvTalentID[i]);
                    break;
                case 1:
                    HeatDissPAbIDList.Remove(lockedAdvTalentID[i]);
                    break;
                case 2:
                    HeatPowerPAbIDList.Remove(lockedAdvTalentID[i]);
                    break;
                case 3:
                    ElecPAbIDList.Remove(lockedAdvTalentID[i]);
                    break;
                case 4:
                    AmPAbIDList.Remove(lockedAdvTalentID[i]);
                    break;
                case 5:
                    FortressPAbIDList.Remove(lockedAdvTalentID[i]);
                    break;
            }

            HasnotDropedPAbIDList.Remove(lockedAdvTalentID[i]);
        }

        // Rebuilt so locked IDs are not used as random or chip fallbacks.
        ClassifyUnDropedPAbList();
    }

    /// <summary>
    /// Restores only IDs whose ten-thousands digit is 2 and which are not already in the
    /// not-dropped pool. Example: 21003 / 10000 = 2 and 1003 / 1000 = 1, so it joins
    /// HeatDissPAbIDList. The random and chip lists are not touched here.
    /// </summary>
    public void OnUnlockAdvPAb(int id)
    {
        if (HasnotDropedPAbIDList.Contains(id))
        {
            return;
        }

        int tType = id/10000;
        int tIdNum = (id%10000)/1000;

        if (tType != 2)
        {
            return;
        }

        switch (tIdNum)
        {
            case 0:
                GeneralPAbIDList.Add(id);
                break;
            case 1:
                HeatDissPAbIDList.Add(id);
                break;
            case 2:
                HeatPowerPAbIDList.Add(id);
                break;
            case 3:
                ElecPAbIDList.Add(id);
                break;
            case 4:
                AmPAbIDList.Add(id);
                break;
            case 5:
                FortressPAbIDList.Add(id);
                break;
        }

        HasnotDropedPAbIDList.Add(id);
    }

    /// <summary>
    /// True while the ID is still in the not-dropped pool, that is not dropped, banned or removed
    /// as locked.
    /// </summary>
    public static bool CheckEquipIfAvail(int EID)
    {
        if (LootMngIns.HasnotDropedEIDList.Contains(EID))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Uses the same category filter as the fallback in DecideEquipmentIDFromTheGenre; true means
    /// that method has a candidate for this limit, e.g. Armor needs some not-dropped ID from 20000
    /// to 29999.
    /// </summary>
    public bool CheckIfCanDropEquip(LimitTypeOfGearDrop limitType)
    {
        int tPara = 0;
        switch (limitType)
        {
            case LimitTypeOfGearDrop.AnyType:
                tPara = 0;
                break;
            case LimitTypeOfGearDrop.Weapon:
                tPara = 1;
                break;
            case LimitTypeOfGearDrop.Armor:
                tPara = 2;
                break;
            case LimitTypeOfGearDrop.Engine:
                tPara = 3;
                break;
            case LimitTypeOfGearDrop.Core:
                tPara = 4;
                break;
        }

        List<int> tClassifyEIDList = new List<int>();

        if (HasnotDropedEIDList.Count > 0)
        {
            if (tPara != 0)
            {
                for (int i = 0; i < HasnotDropedEIDList.Count; i++)
                {
                    if (HasnotDropedEIDList[i] / 10000 == tPara)
                    {
                        tClassifyEIDList.Add(HasnotDropedEIDList[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < HasnotDropedEIDList.Count; i++)
                {
                    tClassifyEIDList.Add(HasnotDropedEIDList[i]);
                }
            }
        }

        if (tClassifyEIDList.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Makes the ID droppable again and moves it from the locked to the unlocked list.
    /// </summary>
    public static void UnlockEquipment(int eID)
    {
        LootMngIns.HasnotDropedEIDList.Add(eID);

        LootMngIns.CurUnlockedEIDList.Add(eID);

        LootMngIns.CurLockedEIDList.Remove(eID);
    }


    /// <summary>
    /// Order is required: the genre pick reads the ranking built first, and the genre and quality
    /// level are read later by DecideEquipmentIDFromTheGenre and DecidePAbIDFromTheGenre.
    /// </summary>
    public void PrepareWorkBeforeDropLoot()
    {
        TotalCheckPlayerGenre();

        DecideDropFromWhichGenre();

        DecideTheLootQualityLv();
    }

    /// <summary>
    /// PlayerGenreInfo is a struct, so these fields are reset in place and copied into
    /// GenreInfoRankList later.
    /// </summary>
    private void InitPlayerGenreInfo()
    {
        HeatDissGInfo.Name = "HeatDiss";
        HeatDissGInfo.Count = 0;

        HeatPowerGInfo.Name = "HeatPower";
        HeatPowerGInfo.Count = 0;

        ElecGInfo.Name = "Elec";
        ElecGInfo.Count = 0;

        AmGInfo.Name = "Am";
        AmGInfo.Count = 0;

        FortressGInfo.Name = "Fortress";
        FortressGInfo.Count = 0;

        GeneralGInfo.Name = "General";
        GeneralGInfo.Count = 0;
    }

    /// <summary>
    /// An ID listed under several genres counts once for each of them.
    /// </summary>
    private void CheckEBelongToWhichGenre(int EID)
    {
        if (HeatDissEIDList.Contains(EID))
        {
            HeatDissGInfo.Count++;
        }

        if (HeatPowerEIDList.Contains(EID))
        {
            HeatPowerGInfo.Count++;
        }

        if (ElecEIDList.Contains(EID))
        {
            ElecGInfo.Count++;
        }

        if (AmEIDList.Contains(EID))
        {
            AmGInfo.Count++;
        }

        if (FortressEIDList.Contains(EID))
        {
            FortressGInfo.Count++;
        }

        if (GeneralEIDList.Contains(EID))
        {
            GeneralGInfo.Count++;
        }
    }

    private void CheckPAbBelongToWhichGenre(int PAbID)
    {
        if (HeatDissPAbIDList.Contains(PAbID))
        {
            HeatDissGInfo.Count++;
        }

        if (HeatPowerPAbIDList.Contains(PAbID))
        {
            HeatPowerGInfo.Count++;
        }

        if (ElecPAbIDList.Contains(PAbID))
        {
            ElecGInfo.Count++;
        }

        if (AmPAbIDList.Contains(PAbID))
        {
            AmGInfo.Count++;
        }

        if (FortressPAbIDList.Contains(PAbID))
        {
            FortressGInfo.Count++;
        }

        if (GeneralPAbIDList.Contains(PAbID))
        {
            GeneralGInfo.Count++;
        }
    }



    /// <summary>
    /// ThePlayer == false uses Unity's object bool test, so a missing or destroyed player counts
    /// nothing. Core and both weapon slots may be empty; armor and engine are read directly and
    /// must be set.
    /// </summary>
    private void CheckPlayerEquipmentGenre()
    {
        if (ThePlayer == false)
        {
            return;
        }

        CheckEBelongToWhichGenre(ThePlayer.ArmorMode.EquipmentID);
        if (ThePlayer.CoreMode)
        {
            CheckEBelongToWhichGenre(ThePlayer.CoreMode.EquipmentID);
        }
        CheckEBelongToWhichGenre(ThePlayer.EngineMode.EquipmentID);
        if (ThePlayer.Weapon01)
        {
            CheckEBelongToWhichGenre(ThePlayer.Weapon01.EquipmentID);
        }
        if (ThePlayer.Weapon02)
        {
            CheckEBelongToWhichGenre(ThePlayer.Weapon02.EquipmentID);
        }
    }

    /// <summary>
    /// Counts each active talent ID against the ability lists of every genre.
    /// </summary>
    private void CheckPlayerTalentGenre()
    {
        if (ThePlayer == false)
        {
            return;
        }

        List<int> tPlayerTalent = MachineLabUI.Instance.TalentPoolManager.ActivedPAbIDList;
        for (int i = 0; i < tPlayerTalent.Count; i++)
        {
            CheckPAbBelongToWhichGenre(tPlayerTalent[i]);
        }
    }

    public void TotalCheckPlayerGenre()
    {
        InitPlayerGenreInfo();

        CheckPlayerEquipmentGenre();
        CheckPlayerTalentGenre();

        GenreInfoRankList.Clear();
        GenreInfoRankList.Add(HeatDissGInfo);
        GenreInfoRankList.Add(HeatPowerGInfo);
        GenreInfoRankList.Add(ElecGInfo);
        GenreInfoRankList.Add(AmGInfo);
        GenreInfoRankList.Add(FortressGInfo);
        GenreInfoRankList.Add(GeneralGInfo);

        //shuffle the list
        int random=0;
        PlayerGenreInfo temp;
        // Swaps each slot with a random one so genres with equal counts end up in random order;
        // the OrderByDescending below is stable and keeps that order for ties, e.g. HeatDiss 3,
        // Elec 3, rest 0 puts HeatDiss or Elec first at random.
        for (int i = 0; i < GenreInfoRankList.Count; i++)
        {
            random = Random.Range(0, GenreInfoRankList.Count);
            temp = GenreInfoRankList[i];
            GenreInfoRankList[i] = GenreInfoRankList[random];
            GenreInfoRankList[random] = temp;
        }

        //sort the list
        GenreInfoRankList = GenreInfoRankList.OrderByDescending(i => i.Count).ToList();
    }

    /// <summary>
    /// The rule comes from the top three counts: General on top or a top count of 2 or less gives
    /// AllAverage; otherwise Rule01 when ranks two and three both count above zero, Rule02 when
    /// only rank two does, Rule03 when neither. Example: Am 4, Elec 1, rest 0 gives Rule02.
    /// </summary>
    public void DecideDropFromWhichGenre()
    {
        if (GenreInfoRankList[0].Name!="General")
        {
            if (GenreInfoRankList[0].Count <= 2)
            {
                CurrentDropRule = RuleOfCurrentDrop.AllAverage;
            }
            else
            {
                if (GenreInfoRankList[1].Count > 0)
                {
                    if (GenreInfoRankList[2].Count>0)//there are two genres having high counts,40% for first,15% for second,and 45% for others
                    {
                        CurrentDropRule = RuleOfCurrentDrop.Rule01;
                    }
                    else//there are one genre having high count,40% for first,60% for others
                    {
                        CurrentDropRule = RuleOfCurrentDrop.Rule02;
                    }
                }
                else//only one genre having high count,50 for first,50 for others
                {
                    CurrentDropRule = RuleOfCurrentDrop.Rule03;
                }
            }
        }
        else
        {
            CurrentDropRule = RuleOfCurrentDrop.AllAverage;
        }

        int random;
        float PerR = Random.Range(0f, 1f);
        switch (CurrentDropRule)
        {
            // Each of the six genres has a one in six chance.
            case RuleOfCurrentDrop.AllAverage:
                random = Random.Range(0, GenreInfoRankList.Count);
                DecidedGenreName = GenreInfoRankList[random].Name;
                break;
            // Thresholds give the top genre 40%, the second 15% (0.4 to 0.55), the third 15% (0.55
            // to 0.7), and the last three 10% each out of the remaining 30%.
            case RuleOfCurrentDrop.Rule01:
                if (PerR < 0.7f)
                {
                    if (PerR < 0.40f)
                    {
                        DecidedGenreName = GenreInfoRankList[0].Name;
                    }
                    else if (PerR >= 0.4f && PerR < 0.55f)
                    {
                        DecidedGenreName = GenreInfoRankList[1].Name;
                    }
                    else
                    {
                        DecidedGenreName = GenreInfoRankList[2].Name;
                    }
                }
                else
                {
                    random = Random.Range(3, GenreInfoRankList.Count);
                    DecidedGenreName = GenreInfoRankList[random].Name;
                }
                break;
            // Top genre 40%, second 20% (0.4 to 0.6), and the last four 10% each out of the
            // remaining 40%.
            case RuleOfCurrentDrop.Rule02:
                if (PerR < 0.6f)
                {
                    if (PerR < 0.40f)
                    {
                        DecidedGenreName = GenreInfoRankList[0].Name;
                    }
                    else
                    {
                        DecidedGenreName = GenreInfoRankList[1].Name;
                    }
                }
                else
                {
                    random = Random.Range(2, GenreInfoRankList.Count);
                    DecidedGenreName = GenreInfoRankList[random].Name;
                }
                break;
            // Top genre 50%, and each of the other five 10%.
            case RuleOfCurrentDrop.Rule03:
                if (PerR < 0.5f)
                {
                    DecidedGenreName = GenreInfoRankList[0].Name;
                }
                else
                {
                    random = Random.Range(1, GenreInfoRankList.Count);
                    DecidedGenreName = GenreInfoRankList[random].Name;
                }
                break;
        }
    }

    /// <summary>
    /// Each threshold is a cut between 0 and 1, and the highest one the roll reaches wins. Example
    /// at level 3: Lv1 below 0.5 (50%), Lv2 from 0.5 to 0.7 (20%), Lv3 from 0.7 to 0.8 (10%), Lv4
    /// from 0.8 (20%).
    /// </summary>
    public void DecideTheLootQualityLv()
    {
        // Outside levels 1 to 5 the thresholds keep the values of the previous call.
        switch (MMDungeonGenerator.MMDGIns.CurLevelIndex)
        {
            case 1:
                QuaLv2DecisionValue = 0.60f;
                QuaLv3DecisionValue = 0.85f;
                QuaLv4DecisionValue = 0.95f;

                // These later assignments override the ones above, so level 1 uses 0.50, 0.67 and
                // 0.83.
                QuaLv2DecisionValue = 0.50f;
                QuaLv3DecisionValue = 0.67f;
                QuaLv4DecisionValue = 0.83f;
                break;
            case 2:
                QuaLv2DecisionValue = 0.55f;
                QuaLv3DecisionValue = 0.75f;
                QuaLv4DecisionValue = 0.95f;
                break;
            case 3:
                QuaLv2DecisionValue = 0.50f;
                QuaLv3DecisionValue = 0.70f;
                QuaLv4DecisionValue = 0.80f;
                break;
            case 4:
                QuaLv2DecisionValue = 0.40f;
                QuaLv3DecisionValue = 0.60f;
                QuaLv4DecisionValue = 0.70f;
                break;
            case 5:
                QuaLv2DecisionValue = 0.40f;
                QuaLv3DecisionValue = 0.50f;
                QuaLv4DecisionValue = 0.65f;
                break;
        }

        m_RandomQuaLvValue = Random.Range(0f, 1f);
        // With QuaLv1DecisionValue at 0 this always sets Lv1, and each later check can only raise
        // it.
        if (m_RandomQuaLvValue >= QuaLv1DecisionValue)
        {
            DecidedQualityLv = LvOfLootQuality.Lv1;
        }
        if (m_RandomQuaLvValue >= QuaLv2DecisionValue)
        {
            DecidedQualityLv = LvOfLootQuality.Lv2;
        }
        if (m_RandomQuaLvValue >= QuaLv3DecisionValue)
        {
            DecidedQualityLv = LvOfLootQuality.Lv3;
        }
        if (m_RandomQuaLvValue >= QuaLv4DecisionValue)
        {
            DecidedQualityLv = LvOfLootQuality.Lv4;
        }
    }

    /// <summary>
    /// Overrides the rolled level for the next pick; Any makes SelectIDFromListByLvRule ignore
    /// levels.
    /// </summary>
    public void AssignQualityLvByManual(LvOfLootQuality qualityLv)
    {
        DecidedQualityLv = qualityLv;
    }

    /// <summary>
    /// Candidates are the chosen genre's equipment minus dropped or locked IDs, narrowed to the
    /// requested category; if none remain it falls back to the not-dropped pool of that category,
    /// ignoring genre. Returns 0 when both are empty.
    /// </summary>
    public int DecideEquipmentIDFromTheGenre(LimitTypeOfGearDrop limitType)
    {
        int chosenEID = 0;

        List<int> tCurrAllEquipList = GenreEIDDic[DecidedGenreName];
        DecidedEIDList.Clear();
        for (int i = 0; i < tCurrAllEquipList.Count; i++)
        {
            DecidedEIDList.Add(tCurrAllEquipList[i]);
        }

        // Collected first and removed afterwards so the index loop over DecidedEIDList is not
        // disturbed.
        List<int> cantDecideEIDList=new List<int>();
        for (int i = 0; i < DecidedEIDList.Count; i++)
        {
            if (DropedEIDList.Contains(DecidedEIDList[i]) || CurLockedEIDList.Contains(DecidedEIDList[i]))
            {
                cantDecideEIDList.Add(DecidedEIDList[i]);
            }
        }
        for (int i = 0;i<cantDecideEIDList.Count; i++)
        {
            DecidedEIDList.Remove(cantDecideEIDList[i]);
        }


        int tPara = 0;
        switch (limitType)
        {
            case LimitTypeOfGearDrop.AnyType:
                tPara = 0;
                break;
            case LimitTypeOfGearDrop.Weapon:
                tPara = 1;
                break;
            case LimitTypeOfGearDrop.Armor:
                tPara = 2;
                break;
            case LimitTypeOfGearDrop.Engine:
                tPara = 3;
                break;
            case LimitTypeOfGearDrop.Core:
                tPara = 4;
                break;
        }
        // Category is the ten-thousands part of the ID: with Weapon, 10005 / 10000 = 1 stays and
        // 30002 leaves the candidates.
        if (tPara!=0)
        {
            cantDecideEIDList.Clear();

            for (int i = 0; i < DecidedEIDList.Count; i++)
            {
                if (DecidedEIDList[i] / 10000 != tPara)
                {
                    cantDecideEIDList.Add(DecidedEIDList[i]);
                }
            }

            for (int i = 0; i < cantDecideEIDList.Count; i++)
            {
                DecidedEIDList.Remove(cantDecideEIDList[i]);
            }
        }


        // The fallback only excludes what is missing from HasnotDropedEIDList; it does not check
        // CurLockedEIDList.
        List<int> chosenEIDList=new List<int>();
        if (HasnotDropedEIDList.Count>0)
        {
            if (tPara != 0)
            {
                for (int i = 0; i < HasnotDropedEIDList.Count; i++)
                {
                    if (HasnotDropedEIDList[i] / 10000 == tPara)
                    {
                        chosenEIDList.Add(HasnotDropedEIDList[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < HasnotDropedEIDList.Count; i++)
                {
                    chosenEIDList.Add(HasnotDropedEIDList[i]);
                }
            }
        }

        if (DecidedEIDList.Count>0)
        {
            chosenEID = SelectIDFromListByLvRule(DecidedEIDList, DecidedQualityLv, ClassOfLoot.Equipment);
        }
        else if (chosenEIDList.Count>0)
        {
            chosenEID = SelectIDFromListByLvRule(chosenEIDList, DecidedQualityLv, ClassOfLoot.Equipment);
        }

        // Recording the pick keeps both the genre list and the fallback from offering it again
        // until RecoverGearDropPermission or ResetAllLootSituation.
        if (chosenEID != 0)
        {
            DropedEIDList.Add(chosenEID);
            HasnotDropedEIDList.Remove(chosenEID);
        }

        return chosenEID;
    }

    /// <summary>
    /// Takes the genre's not-dropped abilities whose first digit matches the pool, picks by
    /// quality, and otherwise falls back to a uniform pick from the matching random or chip list,
    /// which has no genre or quality filter. Returns 0 when nothing fits.
    /// </summary>
    public int DecidePAbIDFromTheGenre(TalentPAbPoolManager.ClassOfPAbPool poolClass)
    {
        int chosenPAbID = 0;

        List<int> tCurrAllPAbList = GenrePAbIDDic[DecidedGenreName];
        DecidedPAbIDList.Clear();
        for (int i = 0; i < tCurrAllPAbList.Count; i++)
        {
            DecidedPAbIDList.Add(tCurrAllPAbList[i]);
        }

        List<int> cantDecidedPAbList = new List<int>();

        for (int i = 0; i < DecidedPAbIDList.Count; i++)
        {
            for (int j = 0; j < DropedPAbIDList.Count; j++)
            {
                if (DecidedPAbIDList[i] == DropedPAbIDList[j])
                {
                    cantDecidedPAbList.Add(DecidedPAbIDList[i]);
                }
            }
        }
        for (int i = 0; i < cantDecidedPAbList.Count; i++)
        {
            DecidedPAbIDList.Remove(cantDecidedPAbList[i]);
        }


        // The default of 3 applies to every pool class except RandomPool.
        string tCheckClassMMIDPreNum = "3";
        switch (poolClass)
        {
            case TalentPAbPoolManager.ClassOfPAbPool.RandomPool:
                tCheckClassMMIDPreNum = "2";
                break;
            case TalentPAbPoolManager.ClassOfPAbPool.ChipPool:
                tCheckClassMMIDPreNum = "3";
                break;
        }
        cantDecidedPAbList.Clear();
        for (int i = 0; i < DecidedPAbIDList.Count; i++)
        {
            string tIDStr = DecidedPAbIDList[i].ToString();
            if (tIDStr[0].ToString()!= tCheckClassMMIDPreNum)
            {
                cantDecidedPAbList.Add(DecidedPAbIDList[i]);
            }
        }
        for (int i = 0; i < cantDecidedPAbList.Count; i++)
        {
            DecidedPAbIDList.Remove(cantDecidedPAbList[i]);
        }

        if (DecidedPAbIDList.Count>0)
        {
            chosenPAbID = SelectIDFromListByLvRule(DecidedPAbIDList, DecidedQualityLv, ClassOfLoot.PAb);
        }
        else
        {
            // Only RandomPool and ChipPool have a fallback; other pool classes return 0 here.
            int tRandom;
            switch (poolClass)
            {
                case TalentPAbPoolManager.ClassOfPAbPool.RandomPool:
                    if (CanUseRandomPAbList.Count>0)
                    {
                        tRandom = Random.Range(0, CanUseRandomPAbList.Count);
                        chosenPAbID = CanUseRandomPAbList[tRandom];
                    }
                    break;
                case TalentPAbPoolManager.ClassOfPAbPool.ChipPool:
                    if (CanUseChipPAbList.Count>0)
                    {
                        tRandom = Random.Range(0, CanUseChipPAbList.Count);
                        chosenPAbID = CanUseChipPAbList[tRandom];
                    }
                    break;
            }
        }

        // The pick leaves the not-dropped pool and its can-use list so it is not offered again
        // until RecoverPAbDropPermission or a reset.
        if (chosenPAbID != 0)
        {
            DropedPAbIDList.Add(chosenPAbID);
            HasnotDropedPAbIDList.Remove(chosenPAbID);

            switch (poolClass)
            {
                case TalentPAbPoolManager.ClassOfPAbPool.RandomPool:
                    CanUseRandomPAbList.Remove(chosenPAbID);
                    break;
                case TalentPAbPoolManager.ClassOfPAbPool.ChipPool:
                    CanUseChipPAbList.Remove(chosenPAbID);
                    break;
            }
        }

        return chosenPAbID;
    }

    /// <summary>
    /// Keeps IDs whose level equals the wanted one, read from column 4 of equipment data or column
    /// 3 of talent data; IDs without data never match. If nothing matches, or the level is Any, the
    /// whole list is used, then one ID is picked uniformly. Example: 10001 at level 2 and 10002 at
    /// level 3 with Lv3 gives 10002; with Lv4 none match and either is picked.
    /// </summary>
    protected int SelectIDFromListByLvRule(List<int> lootIDList, LvOfLootQuality qualityLv, ClassOfLoot lootClass)
    {
        int retIDNum = 0;
        // Empty input returns 0, the value callers treat as no drop.
        if (lootIDList.Count == 0)
        {
            return retIDNum;
        }


        List<int> tPreList = new List<int>();

        int tQualityIndex = 1;

        switch (qualityLv)
        {
            case LvOfLootQuality.Any:
                tQualityIndex = 0;
                break;
            case LvOfLootQuality.Lv1:
                tQualityIndex = 1;
                break;
            case LvOfLootQuality.Lv2:
                tQualityIndex = 2;
                break;
            case LvOfLootQuality.Lv3:
                tQualityIndex = 3;
                break;
            case LvOfLootQuality.Lv4:
                tQualityIndex = 4;
                break;
        }


        string[] tDataArr;
        int tLvIndex = 0;
        for (int i = 0; i < lootIDList.Count; i++)
        {
            if (tQualityIndex != 0)
            {
                switch (lootClass)
                {
                    case ClassOfLoot.Equipment:
                        tDataArr = MetalMindGameManager.GMInstance.GetEDataByID(lootIDList[i]);
                        if (tDataArr != null)
                        {
                            tLvIndex = int.Parse(tDataArr[4]);
                            if (tLvIndex == tQualityIndex)
                            {
                                tPreList.Add(lootIDList[i]);
                            }
                        }
                        break;
                    case ClassOfLoot.PAb:
                        tDataArr = MachineLabUI.Instance.TalentPoolManager.GetTalentPointDataByID(lootIDList[i]);
                        if (tDataArr != null)
                        {
                            tLvIndex = int.Parse(tDataArr[3]);
                            if (tLvIndex == tQualityIndex)
                            {
                                tPreList.Add(lootIDList[i]);
                            }
                        }
                        break;
                }
            }
            else
            {
                tPreList.Add(lootIDList[i]);
            }
        }

        if (tPreList.Count==0)
        {
            for (int i = 0; i < lootIDList.Count; i++)
            {
                tPreList.Add(lootIDList[i]);
            }
        }

        retIDNum = tPreList[Random.Range(0, tPreList.Count)];

        return retIDNum;
    }



    /// <summary>
    /// Uniform pick over every not-dropped ability, ignoring genre, quality and pool class; the
    /// random and chip lists keep the chosen ID until they are next rebuilt.
    /// </summary>
    public int RandomPAbFromAllHasntDroped()
    {
        int chosenPAbID = 0;

        if (HasnotDropedPAbIDList.Count>0)
        {
            int tRandom = Random.Range(0, HasnotDropedPAbIDList.Count);
            chosenPAbID = HasnotDropedPAbIDList[tRandom];
        }

        if (chosenPAbID != 0)
        {
            DropedPAbIDList.Add(chosenPAbID);
            HasnotDropedPAbIDList.Remove(chosenPAbID);
        }

        return chosenPAbID;
    }

    /// <summary>
    /// Undoes an ability drop, returning the ID to the not-dropped pool and to the random or chip
    /// list by its first digit; each step checks membership, so repeating a call adds nothing
    /// twice.
    /// </summary>
    public void RecoverPAbDropPermission(int PAbId)
    {
        if (DropedPAbIDList.Contains(PAbId))
        {
            DropedPAbIDList.Remove(PAbId);
        }

        if (HasnotDropedPAbIDList.Contains(PAbId)==false)
        {
            HasnotDropedPAbIDList.Add(PAbId);
        }

        string tIDStr = PAbId.ToString();
        switch (tIDStr[0].ToString())
        {
            //random ability
            case "2":
                if (CanUseRandomPAbList.Contains(PAbId)==false)
                {
                    CanUseRandomPAbList.Add(PAbId);
                }
                break;
            //chip ability
            case "3":
                if (CanUseChipPAbList.Contains(PAbId)==false)
                {
                    CanUseChipPAbList.Add(PAbId);
                }
                break;
        }
    }

    /// <summary>
    /// Inverse of BanGearDropPermission; both check membership first, so repeating either call
    /// changes nothing.
    /// </summary>
    public void RecoverGearDropPermission(int EID)
    {
        if (DropedEIDList.Contains(EID))
        {
            DropedEIDList.Remove(EID);
        }

        if (HasnotDropedEIDList.Contains(EID) == false)
        {
            HasnotDropedEIDList.Add(EID);
        }
    }

    public void BanGearDropPermission(int EID)
    {
        if (DropedEIDList.Contains(EID)==false)
        {
            DropedEIDList.Add(EID);
        }

        if (HasnotDropedEIDList.Contains(EID))
        {
            HasnotDropedEIDList.Remove(EID);
        }
    }

    /// <summary>
    /// The box comes from the pool, so the prefab needs a RoomLootBox component; a reused pooled
    /// box that is still tracked is not listed twice.
    /// </summary>
    public RoomLootBox SpawnLootBox(ClassOfLoot lootType,Vector3 pos)
    {
        GameObject tPrefab=null;
        switch (lootType)
        {
            case ClassOfLoot.Equipment:
                tPrefab = ELootBoxPre;
                break;
            case ClassOfLoot.PAb:
                tPrefab = PAbLootBoxPre;
                break;
            case ClassOfLoot.Currency:
                tPrefab = CurrLootBoxPre;
                break;
        }

        if (tPrefab == null)
        {
            return null;
        }

        RoomLootBox tLootBox = ItaObjPool.Spawn(tPrefab).GetComponent<RoomLootBox>();
        tLootBox.transform.position = pos;

		if (CurLootBoxThisGame.Contains (tLootBox) == false) 
		{
			CurLootBoxThisGame.Add (tLootBox);
		}

        return tLootBox;
    }

    /// <summary>
    /// Despawns the box even when it was not tracked.
    /// </summary>
    public void RecycleLootBox(RoomLootBox requestBox)
    {
        if (CurLootBoxThisGame.Contains(requestBox))
        {
            CurLootBoxThisGame.Remove(requestBox);
        }

        ItaObjPool.Despawn(requestBox.transform);
    }

    /// <summary>
    /// These four methods forward to LootInfoMng with the requesting box.
    /// </summary>
    public void OpenELootListUI(List<int> EIDList, RoomLootBox RequestBox)
    {
        LootInfoMng.OpenELootList(EIDList, RequestBox);
    }

    public void CloseELootListUI()
    {
        LootInfoMng.CloseElootList();
    }

    public void OpenPAbLootListUI(List<int> PAbIDList, RoomLootBox RequestBox)
    {
        LootInfoMng.OpenPAbLootList(PAbIDList, RequestBox);
    }

    public void ClosePAbLootListUI()
    {
        LootInfoMng.ClosePAblootList();
    }

    /// <summary>
    /// Each list gets four ranges whose bounds rise from index 0 to 3; the first two HE entries are
    /// both 1 to 4. tLootRange is a struct, so each Add stores a copy and changing the local
    /// afterwards leaves earlier entries alone.
    /// </summary>
    protected void InitCurrencyLootData()
    {
        NRoomSMLootBaseValueList.Clear();
        NRoomSDLootBaseValueList.Clear();
        NRoomHELootBaseValueList.Clear();
        CurrencyLootRange tLootRange;

        tLootRange.LowerLim = 50;
        tLootRange.UpperLim = 80;
        NRoomSMLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 80;
        tLootRange.UpperLim = 110;
        NRoomSMLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 110;
        tLootRange.UpperLim = 140;
        NRoomSMLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 140;
        tLootRange.UpperLim = 180;
        NRoomSMLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 12;
        tLootRange.UpperLim = 24;
        NRoomSDLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 20;
        tLootRange.UpperLim = 36;
        NRoomSDLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 32;
        tLootRange.UpperLim = 50;
        NRoomSDLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 46;
        tLootRange.UpperLim = 64;
        NRoomSDLootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 1;
        tLootRange.UpperLim = 4;
        NRoomHELootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 1;
        tLootRange.UpperLim = 4;
        NRoomHELootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 4;
        tLootRange.UpperLim = 7;
        NRoomHELootBaseValueList.Add(tLootRange);

        tLootRange.LowerLim = 7;
        tLootRange.UpperLim = 10;
        NRoomHELootBaseValueList.Add(tLootRange);
    }

    /// <summary>
    /// A refresh only reloads the goods list; a first opening also stops player actions, camera
    /// follow, the weapon HUD and the map, and switches the UI module to MachineLab. Each toggle
    /// passes this GameObject as the requester.
    /// </summary>
    public void OpenMerchantListUI(List<int> EIDList, MerchantNPC merchantThisTime,bool isRefreshAction)
    {
        if (isRefreshAction == false)
        {
            MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false, gameObject);
            MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);
            BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, gameObject);
            UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);

            UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.MachineLab);
        }

    	LootInfoMng.OpenEGoodsList(EIDList, merchantThisTime);
        IsMerchantOpened = true;
    }

    /// <summary>
    /// Reverses the opening steps whether or not a refresh happened, and sets the UI module back to
    /// Null.
    /// </summary>
    public void CloseMerchantListUI()
    {
    	MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(true, gameObject);
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);

        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);

    	LootInfoMng.CloseMerList();
        IsMerchantOpened = false;
    }

    public void ResetAllLootSituation()
    {
        // Copied first because RecycleLootBox removes from CurLootBoxThisGame, which would shift
        // the indexes of a loop over it.
        List<RoomLootBox> tTempBoxList = new List<RoomLootBox>();
        for (int i = 0; i < CurLootBoxThisGame.Count; i++)
        {
            tTempBoxList.Add(CurLootBoxThisGame[i]);
        }
        for (int i = 0; i < tTempBoxList.Count; i++)
        {
            RecycleLootBox(tTempBoxList[i]);
        }
        CurLootBoxThisGame.Clear();

        // The equipment pool is rebuilt from AllEIDList minus locked IDs, skipping duplicates.
        DropedEIDList.Clear();

        HasnotDropedEIDList.Clear();
        foreach (int tEID in AllEIDList)
        {
            if (CurLockedEIDList.Contains(tEID)==false && HasnotDropedEIDList.Contains(tEID)==false)
            {
                HasnotDropedEIDList.Add(tEID); 
            }   
        }

        // The ability pool is rebuilt from the talent pool manager's unlocked IDs rather than
        // AllPAbIDList, then the random and chip lists are reclassified.
        HasnotDropedPAbIDList.Clear();
        DropedPAbIDList.Clear();
        for (int i = 0; i < MachineLabUI.Instance.TalentPoolManager.CurAllUnlockedTalentIDList.Count; i++)
        {
            HasnotDropedPAbIDList.Add(MachineLabUI.Instance.TalentPoolManager.CurAllUnlockedTalentIDList[i]);
        }
        ClassifyUnDropedPAbList();

        IsMerchantOpened = false;

        LootInfoMng.CloseMerList();
        LootInfoMng.CloseElootList();
        LootInfoMng.ClosePAblootList();
    }

    /// <summary>
    /// AllEqPrefabList is appended to, not cleared; objects without an Equipment component are
    /// removed from it after the scan, and only the first prefab per EquipmentID enters the
    /// dictionary.
    /// </summary>
    protected void LoadEquipmentPrefabResources()
    {
        AllEquipmentDict.Clear();

        GameObject[] tLoadedObjArray = Resources.LoadAll<GameObject>(EqPrefabPath_Head);
        for (int i = 0; i < tLoadedObjArray.Length; i++)
        {
            AllEqPrefabList.Add(tLoadedObjArray[i]);
        }


        List<GameObject> tRecycleObjList=new List<GameObject>();
        Equipment tEqInfo = null;
        for (int i = 0; i < AllEqPrefabList.Count; i++)
        {
            tEqInfo = AllEqPrefabList[i].GetComponent<Equipment>();
            if (tEqInfo)
            {
                if (AllEquipmentDict.ContainsKey(tEqInfo.EquipmentID)==false)
                {
                    AllEquipmentDict.Add(tEqInfo.EquipmentID,AllEqPrefabList[i]);
                }
            }
            else
            {
                tRecycleObjList.Add(AllEqPrefabList[i]);
            }
        }

        for (int i = 0; i < tRecycleObjList.Count; i++)
        {
            AllEqPrefabList.Remove(tRecycleObjList[i]);
        }
    }

    /// <summary>
    /// Reads column 5 of equipment 20000 as an int; int.Parse throws if that cell is not a number.
    /// </summary>
    public void GetOriginArmorMass()
    {
        string[] tEquipmentData = MetalMindGameManager.GMInstance.GetEDataByID(20000);
        OriginArmorMass = int.Parse(tEquipmentData[5]);
    }

    /// <summary>
    /// Names match the genre keys so StatisticsDropData can tally by name.
    /// </summary>
    private void InitTestDropData()
    {
        HeatDissTestDropData.GenreName = "HeatDiss";

        HeatPowerTestDropData.GenreName = "HeatPower";

        ElecTestDropData.GenreName = "Elec";

        AmTestDropData.GenreName = "Am";

        FortressTestDropData.GenreName = "Fortress";

        GeneralTestDropData.GenreName = "General";
    }

    /// <summary>
    /// Each call counts one drop, and an unknown name still raises the total, lowering every rate.
    /// Example: two HeatDiss and one Elec give 0.667 and 0.333. The list is rebuilt from the struct
    /// fields, so it holds copies.
    /// </summary>
    private void StatisticsDropData(string GName)
    {
        CurTotalDropedNum++;

        switch (GName)
        {
            case "HeatDiss":
                HeatDissTestDropData.DropedNum++;
                break;
            case "HeatPower":
                HeatPowerTestDropData.DropedNum++;
                break;
            case "Elec":
                ElecTestDropData.DropedNum++;
                break;
            case "Am":
                AmTestDropData.DropedNum++;
                break;
            case "Fortress":
                FortressTestDropData.DropedNum++;
                break;
            case "General":
                GeneralTestDropData.DropedNum++;
                break;
        }

        HeatDissTestDropData.DropRate = (float)HeatDissTestDropData.DropedNum / (float)CurTotalDropedNum;
        HeatPowerTestDropData.DropRate = (float)HeatPowerTestDropData.DropedNum / (float)CurTotalDropedNum;
        ElecTestDropData.DropRate = (float)ElecTestDropData.DropedNum / (float)CurTotalDropedNum;
        AmTestDropData.DropRate = (float)AmTestDropData.DropedNum / (float)CurTotalDropedNum;
        FortressTestDropData.DropRate = (float)FortressTestDropData.DropedNum / (float)CurTotalDropedNum;
        GeneralTestDropData.DropRate = (float)GeneralTestDropData.DropedNum / (float)CurTotalDropedNum;

        TestDropDataList.Clear();
        TestDropDataList.Add(HeatDissTestDropData);
        TestDropDataList.Add(HeatPowerTestDropData);
        TestDropDataList.Add(ElecTestDropData);
        TestDropDataList.Add(AmTestDropData);
        TestDropDataList.Add(FortressTestDropData);
        TestDropDataList.Add(GeneralTestDropData);
    }
}
