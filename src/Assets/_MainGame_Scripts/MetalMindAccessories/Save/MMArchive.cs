/*
 * Holds the progress values saved to the archive file, refreshed field by field from an
 * MMArchiveManager.ArchiveDataStruct.
 */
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

        /// <summary>
        /// Has no initializer, so it stays null until UpdateArchive or Json deserialization fills
        /// it.
        /// </summary>
        public Dictionary<int, int> TechProcess;

        public List<int> UnlockedTalentIDList = new List<int>();
        public List<int> UnlockedEquipmentIDList = new List<int>();

        /// <summary>
        /// Every field is overwritten. Both lists take whatever the struct supplies, replacing the
        /// empty lists created by their initializers.
        /// </summary>
        public void UpdateArchive(MMArchiveManager.ArchiveDataStruct data)
        {
            this.IsFirstTimeToEnterGame = data.IsFirstTimeToEnterGame;
            this.HasCompletedTutorial = data.HasCompletedTutorial;

            this.SynMetalNum = data.SynMetalNum;
            this.SecDataNum = data.SecDataNum;
            this.HammondEmblem = data.HammondEmblem;

            this.TechProcess = data.TechProcess;

            this.UnlockedTalentIDList = data.AllUnlockedTalentIDList;
            this.UnlockedEquipmentIDList = data.CurUnlockedEquipmentIDList;
        }
    }
}
