/*
 * Collects game progress from several global managers, plus the player's mech parts, into instance
 * fields. It mirrors those fields into the static CurArcDataStruct and writes them through
 * IOHelper as an MMArchive in a Save folder under the persistent data path. Loading runs the other
 * way: ReadArchive deserializes the file, drops equipment and talent IDs the game no longer
 * recognises, pushes the values back into the managers, then saves again so the pruned lists reach
 * the disk. GetRelativeData must run before a save for the mech part to be filled, because it
 * supplies the player reference.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MMArchiveData;

public class MMArchiveManager : MonoBehaviour
{
    //存档函数：游戏进度，玩家当前机甲，（主场景，画面设置，）
    //游戏进度细分：TalentPoolManager，CurrencyMng，TechUpgradeManager，MMGameManager，
    public static MMArchiveManager ArchiveMngIns;

    /// <summary>
    /// Value snapshot that SaveArchive hands to MMArchive.UpdateArchive, with one field per
    /// instance field below. Its dictionary and list fields hold references, so copying the struct
    /// shares those collections rather than duplicating them.
    /// </summary>
    public struct ArchiveDataStruct
    {
        //游戏进度部分
        public bool IsFirstTimeToEnterGame ;

        public bool HasCompletedTutorial ;

        public int SynMetalNum ;
        public int SecDataNum ;
        public int HammondEmblem ;

        public Dictionary<int, int> TechProcess;

        //玩家信息部分
        public int PlayerArmorModeID ;
        public int PlayerEngineModeID ;
        public bool IfPlayerEquippedCore;
        public int PlayerCoreModeID ;

        public bool IfPlayerEquippedW1;
        public int PlayerWeapon01ID ;
        public bool IfPlayerEquippedW2;
        public int PlayerWeapon02ID ;

        public List<int> AllUnlockedTalentIDList ;

        public List<int> CurUnlockedEquipmentIDList ;
    }


    /// <summary>
    /// Stays null until GetRelativeData runs, and while it is null GetPlayerRobotData leaves the
    /// mech fields at whatever they last held.
    /// </summary>
    private Player MyPlayer;

    //游戏进度部分
    public bool IsFirstTimeToEnterGame ;

    public bool HasCompletedTutorial ;

    public int SynMetalNum ;
    public int SecDataNum ;
    public int HammondEmblem ;

    public Dictionary<int, int> TechProcess;

    //玩家信息部分
    public int PlayerArmorModeID ;
    public int PlayerEngineModeID ;
    public bool IfPlayerEquippedCore;
    public int PlayerCoreModeID ;

    public bool IfPlayerEquippedW1;
    public int PlayerWeapon01ID ;
    public bool IfPlayerEquippedW2;
    public int PlayerWeapon02ID ;

    public List<int> AllUnlockedTalentIDList = new List<int>();
    public List<int> CurUnlockedEquipmentIDList = new List<int>();

    /// <summary>
    /// Filled by UpdateArcDataStruct at the end of each GetCurrentGameProgressData; SaveArchive
    /// serializes from this struct, not from the instance fields.
    /// </summary>
    public static ArchiveDataStruct CurArcDataStruct;

    /// <summary>
    /// Archive last deserialized by ReadArchive; CheckAndRemoveNonexistID edits it in place and
    /// UpdateGameDataByArchive reads from it, so both need ReadArchive to have found a file first.
    /// </summary>
    private MMArchiveData.MMArchive CurReadArchive;

    //工业解锁，天赋解锁，武装分割坞解锁，科技解锁，货币，Boss是否被击杀，玩家最大能耗，玩家装备能耗，玩家六个装备库位的状态（开启情况，安装情况），玩家核心伤害系数，护盾类核心参数，

    private void Awake()
    {
        // Other code reaches the manager through this static field, and the last instance to wake
        // is the one it points to.
        ArchiveMngIns = this;
    }

    private void Start()
    {
    }


    public void GetRelativeData()
    {
        // Call this before SaveArchive, otherwise the mech IDs are not captured.
        MyPlayer = MetalMindGameManager.PlayerSc;
    }

    public void GetCurrentGameProgressData()
    {
        //主线部分
        IsFirstTimeToEnterGame = MetalMindGameManager.IsFirstTimeToEnterGame;
        HasCompletedTutorial = TutorialManager.HasCompletedTutorial;

        //货币相关
        SynMetalNum = CurrencyMng.CurrencyMngIns.SynMetalNum;
        SecDataNum = CurrencyMng.CurrencyMngIns.SecDataNum;
        HammondEmblem = CurrencyMng.CurrencyMngIns.HammondEmblemNum;

        //科技树相关
        TechProcess = TechUpgradeManager.TechUpgradeManagerIns.TechUpgradeProcess;

        //玩家部分
        GetPlayerRobotData();

        //天赋相关
        AllUnlockedTalentIDList = MachineLabUI.Instance.TalentPoolManager.CurAllUnlockedTalentIDList; //天赋部分通过天赋Manager获得，MM只解析不获取

        CurUnlockedEquipmentIDList = LootManager.LootMngIns.CurUnlockedEIDList; //已解开装备未被使用过的部分也记录下来

        //拷贝数据到静态结构体
        UpdateArcDataStruct();
    }

    /// <summary>
    /// Reads armor and engine IDs without a check, so the player must have both fitted. For the
    /// core and each weapon slot it first sets the IfPlayerEquipped flag from whether the slot
    /// reference tests true, then stores that part's EquipmentID, or 0 when the slot is empty.
    /// </summary>
    private void GetPlayerRobotData()
    {
        if (!MyPlayer)
        {
            // No player yet: armor, engine, core and weapon fields keep their previous values.
            return;
        }


        PlayerArmorModeID = MyPlayer.ArmorMode.EquipmentID;
        PlayerEngineModeID = MyPlayer.EngineMode.EquipmentID;
        if (MyPlayer.CoreMode)
        {
            IfPlayerEquippedCore = true;
        }
        else
        {
            IfPlayerEquippedCore = false;
        }

        if (IfPlayerEquippedCore)
        {
            PlayerCoreModeID = MyPlayer.CoreMode.EquipmentID;
        }
        else
        {
            // 0 marks an empty slot; the paired flag, not the ID, tells whether anything is
            // fitted.
            PlayerCoreModeID = 0;
        }


        if (MyPlayer.Weapon01)
        {
            IfPlayerEquippedW1 = true;
        }
        else
        {
            IfPlayerEquippedW1 = false;
        }

        if (IfPlayerEquippedW1)
        {
            PlayerWeapon01ID = MyPlayer.Weapon01.EquipmentID;
        }
        else
        {
            PlayerWeapon01ID = 0;
        }


        if (MyPlayer.Weapon02)
        {
            IfPlayerEquippedW2 = true;
        }
        else
        {
            IfPlayerEquippedW2 = false;
        }

        if (IfPlayerEquippedW2)
        {
            PlayerWeapon02ID = MyPlayer.Weapon02.EquipmentID;
        }
        else
        {
            PlayerWeapon02ID = 0;
        }
    }

    /// <summary>
    /// Writes straight into the static struct field, so no copy-back is needed. The dictionary and
    /// lists end up shared with the instance fields, not duplicated.
    /// </summary>
    private void UpdateArcDataStruct()
    {
        CurArcDataStruct.IsFirstTimeToEnterGame = IsFirstTimeToEnterGame;
        CurArcDataStruct.HasCompletedTutorial = HasCompletedTutorial;
        CurArcDataStruct.SynMetalNum = SynMetalNum;
        CurArcDataStruct.SecDataNum = SecDataNum;
        CurArcDataStruct.HammondEmblem = HammondEmblem;
        CurArcDataStruct.TechProcess = TechProcess;
        CurArcDataStruct.PlayerArmorModeID = PlayerArmorModeID;
        CurArcDataStruct.PlayerEngineModeID = PlayerEngineModeID;
        CurArcDataStruct.IfPlayerEquippedCore = IfPlayerEquippedCore;
        CurArcDataStruct.PlayerCoreModeID = PlayerCoreModeID;
        CurArcDataStruct.IfPlayerEquippedW1 = IfPlayerEquippedW1;
        CurArcDataStruct.PlayerWeapon01ID = PlayerWeapon01ID;
        CurArcDataStruct.IfPlayerEquippedW2 = IfPlayerEquippedW2;
        CurArcDataStruct.PlayerWeapon02ID = PlayerWeapon02ID;
        CurArcDataStruct.AllUnlockedTalentIDList = AllUnlockedTalentIDList;
        CurArcDataStruct.CurUnlockedEquipmentIDList = CurUnlockedEquipmentIDList;
    }

    //存储、读取数据
    public void SaveArchive()
    {
        // Refreshes every field and the static struct from the live managers first, so the file
        // matches the current state.
        GetCurrentGameProgressData();
        
        // The file lives at <persistentDataPath>/Save/MMArchive.sav; ReadArchive builds the same
        // path.
        var ArchivePath = UnityEngine.Application.persistentDataPath + "/Save";
        IOHelper.CreateDirectory(ArchivePath);
        string filePath = ArchivePath + "/MMArchive.sav";

        MMArchiveData.MMArchive FileSettingData = new MMArchiveData.MMArchive();

        FileSettingData.UpdateArchive(CurArcDataStruct);

        IOHelper.SetData(filePath, FileSettingData);
    }

    /// <summary>
    /// When no file exists it returns without touching any manager. Otherwise order matters: prune
    /// unknown IDs, push the data into the managers, then save, so the file on disk also loses the
    /// pruned IDs.
    /// </summary>
    public void ReadArchive()
    {
        

        var ArchivePath = UnityEngine.Application.persistentDataPath + "/Save";
        IOHelper.CreateDirectory(ArchivePath);
        string filePath = ArchivePath + "/MMArchive.sav";

        if (IOHelper.IsFileExists(filePath))
        {
            CurReadArchive = (MMArchiveData.MMArchive)IOHelper.GetData(filePath, typeof(MMArchiveData.MMArchive));

            CheckAndRemoveNonexistID(); //校验并移除容错存档中的不存在的ID

            UpdateGameDataByArchive();

            SaveArchive(); //在移除掉不存在的ID后保存存档
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Writes the read archive back into the global managers. A missing tech dictionary becomes an
    /// empty one, while the talent and equipment lists are handed over as they are.
    /// </summary>
    public void UpdateGameDataByArchive()
    {
        MetalMindGameManager.IsFirstTimeToEnterGame = CurReadArchive.IsFirstTimeToEnterGame;
        TutorialManager.HasCompletedTutorial = CurReadArchive.HasCompletedTutorial;

        CurrencyMng.CurrencyMngIns.SynMetalNum = CurReadArchive.SynMetalNum;
        CurrencyMng.CurrencyMngIns.SecDataNum = CurReadArchive.SecDataNum;
        CurrencyMng.CurrencyMngIns.HammondEmblemNum = CurReadArchive.HammondEmblem;

        TechUpgradeManager.TechUpgradeManagerIns.TechUpgradeProcess =
            CurReadArchive.TechProcess != null ? CurReadArchive.TechProcess : new Dictionary<int, int>();

        MachineLabUI.Instance.TalentPoolManager.CurAllUnlockedTalentIDList = CurReadArchive.UnlockedTalentIDList;

        LootManager.LootMngIns.CurUnlockedEIDList = CurReadArchive.UnlockedEquipmentIDList;
    }

    /// <summary>
    /// Collects unknown IDs during each scan and removes them only after it ends, because removing
    /// by index while walking the list would skip the element after each removal. A repeated
    /// unknown ID is collected once per occurrence and List.Remove drops one match per call, so
    /// every copy goes. For example, [5, 9, 5] with 5 unknown gives a removal list of [5, 5] and
    /// leaves [9].
    /// </summary>
    protected void CheckAndRemoveNonexistID()
    {
        List<int> TempRemoveIDList = new List<int>();

        for (int i = 0; i < CurReadArchive.UnlockedEquipmentIDList.Count; i++)
        {
            var IfExistE = MetalMindGameManager.GMInstance.CheckIfExistEID(CurReadArchive.UnlockedEquipmentIDList[i]);

            if (!IfExistE)
            {
                Debug.Log("!----! 存档中装备ID: " + CurReadArchive.UnlockedEquipmentIDList[i] + " 不存在----");
                TempRemoveIDList.Add(CurReadArchive.UnlockedEquipmentIDList[i]);
            }
         
        }

        for (int i = 0; i < TempRemoveIDList.Count; i++)
        {
            CurReadArchive.UnlockedEquipmentIDList.Remove(TempRemoveIDList[i]);
        }

        // Emptied between the two passes, so the talent pass does not try to remove equipment IDs.
        TempRemoveIDList.Clear();


        for (int i = 0; i < CurReadArchive.UnlockedTalentIDList.Count; i++)
        {
            var IfExistE = MachineLabUI.Instance.TalentPoolManager.CheckIfExistPAbID(CurReadArchive.UnlockedTalentIDList[i]);

            if (!IfExistE)
            {
                Debug.Log("!----! 存档中天赋ID: " + CurReadArchive.UnlockedTalentIDList[i] + " 不存在----");
                TempRemoveIDList.Add(CurReadArchive.UnlockedTalentIDList[i]);
            }
         
        }

        for (int i = 0; i < TempRemoveIDList.Count; i++)
        {
            CurReadArchive.UnlockedTalentIDList.Remove(TempRemoveIDList[i]);
        }
    }
}
