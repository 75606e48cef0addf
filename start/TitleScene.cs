using System.Collections.Generic;
using UnityEngine;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The title scene, the first of the build: what lives across scenes (DontDestroyOnLoad), the title page with its
    // opening animation and buttons, and the option page, closed until the option button opens it.
    public static class TitleScene
    {
        // Made once, with the first scene: their Awake keeps them across the scene loads.
        public static void BuildCrossSceneObjects()
        {
            Wire(Make<TotalMMManager>("TotalMMManager"));
            Wire(Make<SettingRecordMng>("SettingRecordMng"));
            // Unity's EventSystem object, under the cursor's manager as it lives across scenes, with the game's input module
            var cursor = Make<VirtualCursorManager>("VirtualCursorManager");
            GameObject events = Child("EventSystem", cursor.transform);
            events.AddComponent<UnityEngine.EventSystems.EventSystem>();
            cursor.VCursorInputMd = Add<VirtualCursorInputModule>(events);
            Wire(cursor);
            Wire(Make<AudioManager>("AudioManager"));
            BattleUI.Sounds((AudioManager)Object.FindObjectOfType(typeof(AudioManager), true));
        }

        // The settings menu of the title page and of the pause menu, closed until opened.
        public static SettingMenu SettingPage(Transform parent)
        {
            var option = Child("OptionPage", parent).AddComponent<SettingMenu>();
            option.gameObject.SetActive(false);
            option.SubPage_GraphSettingRoot = Wire(Part<GraphSetting>(option, "GraphSetting"));
            // the sound page's buttons: the page, the volume each adjusts and which way, as their inspector says
            SoundSetting sound = option.SubPage_SoundSettingRoot = Add<SoundSetting>(Child("SubPage_SoundSettingRoot", option.transform));
            SoundVolButton Volume(string name, SoundVolButton.ClassOfAdjustSound volume, SoundVolButton.TypeOfAdjusting way)
            {
                var button = Add<SoundVolButton>(Child(name, sound.transform));
                (button.SettingPage, button.SoundClass, button.AdjustingType) = (sound, volume, way);
                return Wire(button);
            }
            sound.TotalVolButton_Low = Volume("TotalVolButton_Low", SoundVolButton.ClassOfAdjustSound.TotalVolume, SoundVolButton.TypeOfAdjusting.Lower);
            sound.TotalVolButton_High = Volume("TotalVolButton_High", SoundVolButton.ClassOfAdjustSound.TotalVolume, SoundVolButton.TypeOfAdjusting.Higher);
            sound.MusicVolButton_Low = Volume("MusicVolButton_Low", SoundVolButton.ClassOfAdjustSound.MusicVolume, SoundVolButton.TypeOfAdjusting.Lower);
            sound.MusicVolButton_High = Volume("MusicVolButton_High", SoundVolButton.ClassOfAdjustSound.MusicVolume, SoundVolButton.TypeOfAdjusting.Higher);
            sound.SEVolButton_Low = Volume("SEVolButton_Low", SoundVolButton.ClassOfAdjustSound.SEVolume, SoundVolButton.TypeOfAdjusting.Lower);
            sound.SEVolButton_High = Volume("SEVolButton_High", SoundVolButton.ClassOfAdjustSound.SEVolume, SoundVolButton.TypeOfAdjusting.Higher);
            Wire(sound);
            Wire(option);
            foreach (string language in new[] { "中文", "English", "日本語" })
                option.SubPage_GameSettingRoot.LanguageSelector.options.Add(new UnityEngine.UI.Dropdown.OptionData(language));
            // the sub pages and their confirm and back buttons, hidden until a sub page is chosen
            foreach (Component part in new Component[] { option.SubPage_GameSettingRoot, option.SubPage_GraphSettingRoot, option.SubPage_SoundSettingRoot, option.Btn_Comfirm, option.Btn_Back })
                part.gameObject.SetActive(false);
            return option;
        }

        public static void Build()
        {
            Make<UITextManager>("UITextManager");
            var title = Make<TitleInterfaceMng>("TitleInterface");
            title.OptionInterface = SettingPage(title.transform);
            Wire(title);
            // the buttons' persistent listeners, as the scene binds them
            title.StartButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(title.StartGame);
            title.OptionButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(title.OpenOption);
            title.QuitButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(title.QuitGame);
            title.Btn_Discord.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(title.OpenDiscord);
            title.Btn_QQ.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(title.OpenQQ);
            title.Btn_Twitter.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(title.OpenTwitter);
            title.Btn_Weibo.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(title.OpenWeibo);
            // the logo's opening animation, which plays once the root shows: its clip calls the logo's sound, then the title
            var opening = new RuntimeAnimatorController { DefaultState = "Opening" };
            opening.StateEvents["Opening"] = new List<(float, string)> { (0.1f, "PlayLogoSFX"), (0.5f, "ShowTitle") };
            title.RootObj.AddComponent<Animator>().runtimeAnimatorController = opening;
            title.RootObj.AddComponent<TitleInterfaceAnimEvent>().MyMng = title;
            Open();
        }
    }
}
