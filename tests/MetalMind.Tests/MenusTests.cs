using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static SceneKit;

// Issue 6: the save archive and the UI texts, through the game's own classes.
// The texts are read from Resources.RootFolder, where the test project copies src/Resources.
public class MenusTests
{
    [Fact]
    public void SavedArchiveReadsBackWithTheSameValues()
    {
        FreshDataFolder("MMMenusTests");
        var data = new MMArchiveManager.ArchiveDataStruct
        {
            HasCompletedTutorial = true, SynMetalNum = 120, SecDataNum = 7, HammondEmblem = 3, PlayerWeapon01ID = 30001,
            TechProcess = new Dictionary<int, int> { { 5, 2 } },
            AllUnlockedTalentIDList = new List<int> { 101, 102 }, CurUnlockedEquipmentIDList = new List<int> { 30001 },
        };
        var archive = new MMArchiveData.MMArchive();
        archive.UpdateArchive(data);

        // The path and calls of MMArchiveManager.SaveArchive / ReadArchive.
        string dir = Application.persistentDataPath + "/Save";
        IOHelper.CreateDirectory(dir);
        string file = dir + "/MMArchive.sav";
        IOHelper.SetData(file, archive);
        Assert.True(IOHelper.IsFileExists(file));
        var read = (MMArchiveData.MMArchive)IOHelper.GetData(file, typeof(MMArchiveData.MMArchive));

        Assert.True(read.HasCompletedTutorial);
        Assert.False(read.IsFirstTimeToEnterGame);
        Assert.Equal((120, 7, 3), (read.SynMetalNum, read.SecDataNum, read.HammondEmblem));
        Assert.Equal(2, read.TechProcess[5]);
        Assert.Equal(new List<int> { 101, 102 }, read.UnlockedTalentIDList);
        Assert.Equal(new List<int> { 30001 }, read.UnlockedEquipmentIDList);
    }

    [Fact]
    public void LanguageSwitchChangesTheTexts()
    {
        UnityHost.Reset();
        var textMng = new GameObject("UITextManager").AddComponent<UITextManager>();
        Assert.Equal("确认", UITextManager.Confirm);
        int changes = 0;
        textMng.OnLangChangeEvent += () => changes++;

        UITextManager.LangChange(UITextManager.LangSelect.EN);
        Assert.Equal(1, changes);
        Assert.Equal("Confirm", UITextManager.Confirm);
        Assert.Equal("Weapon", UITextManager.WeaponBox);
        Assert.StartsWith("was taken", textMng.GetUITextDataByID(310101)[2]);

        UITextManager.LangChange(UITextManager.LangSelect.CN);
        Assert.Equal("取消", UITextManager.Cancle);
        Assert.Equal(2, changes);
    }
}
