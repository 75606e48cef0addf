/*
 * Settings record written to the settings file. UpdateGameSettingData copies every field of
 * SettingRecordMng's settings struct, so that struct is filled first and then handed here before
 * saving.
 */
using UnityEngine;

namespace MMArchiveData
{
    public class GameSettingData
    {
        public bool IfShowWeaponHUD;
        public bool IfShowEnemyHP;
        public bool IfShownBattleInfo;
        public int LanguageIndex;
        public bool IfShowEnemyPos;

        public float TotalVolume;
        public float SEVolume;
        public float MusicVolume;

        /// <summary>
        /// Field-for-field copy: a field added to the struct must also be added here and to the
        /// list above, or it will not be saved.
        /// </summary>
        public void UpdateGameSettingData(SettingRecordMng.SettingDataStruct data)
        {
            this.IfShowWeaponHUD = data.IfShowWeaponHUD;
            this.IfShowEnemyHP = data.IfShowEnemyHP;
            this.IfShownBattleInfo = data.IfShownBattleInfo;
            this.LanguageIndex = data.LanguageIndex;
            this.IfShowEnemyPos = data.IfShowEnemyPos;

            this.TotalVolume = data.TotalVolume;
            this.SEVolume = data.SEVolume;
            this.MusicVolume = data.MusicVolume;
        }
    }
}
