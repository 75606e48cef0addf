using System.Collections.Generic;

namespace MMArchiveData
{
    /// <summary>
    /// 写入存档文件的游戏进度数据，由MMArchiveManager.ArchiveDataStruct更新
    /// </summary>
    public class MMArchive
    {
        //游戏进度部分
        public bool IsFirstTimeToEnterGame;
        public bool HasCompletedTutorial;

        public int SynMetalNum;
        public int SecDataNum;
        public int HammondEmblem;

        public Dictionary<int, int> TechProcess;

        //玩家信息部分
        public int PlayerArmorModeID;
        public int PlayerEngineModeID;
        public bool IfPlayerEquippedCore;
        public int PlayerCoreModeID;

        public bool IfPlayerEquippedW1;
        public int PlayerWeapon01ID;
        public bool IfPlayerEquippedW2;
        public int PlayerWeapon02ID;

        public List<int> UnlockedTalentIDList = new List<int>();
        public List<int> UnlockedEquipmentIDList = new List<int>();

        public void UpdateArchive(MMArchiveManager.ArchiveDataStruct data)
        {
            this.IsFirstTimeToEnterGame = data.IsFirstTimeToEnterGame;
            this.HasCompletedTutorial = data.HasCompletedTutorial;

            this.SynMetalNum = data.SynMetalNum;
            this.SecDataNum = data.SecDataNum;
            this.HammondEmblem = data.HammondEmblem;

            this.TechProcess = data.TechProcess;

            this.PlayerArmorModeID = data.PlayerArmorModeID;
            this.PlayerEngineModeID = data.PlayerEngineModeID;
            this.IfPlayerEquippedCore = data.IfPlayerEquippedCore;
            this.PlayerCoreModeID = data.PlayerCoreModeID;
            this.IfPlayerEquippedW1 = data.IfPlayerEquippedW1;
            this.PlayerWeapon01ID = data.PlayerWeapon01ID;
            this.IfPlayerEquippedW2 = data.IfPlayerEquippedW2;
            this.PlayerWeapon02ID = data.PlayerWeapon02ID;

            this.UnlockedTalentIDList = data.AllUnlockedTalentIDList;
            this.UnlockedEquipmentIDList = data.CurUnlockedEquipmentIDList;
        }
    }
}
