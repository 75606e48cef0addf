// Stands in for UnityEngine.Application: paths (persistentDataPath from MM_PERSISTENT_DATA_PATH, else a
// folder in the temp dir), system language, Quit and the log event; OpenURL opens no browser: it logs the address
// ("Application.OpenURL: ..."), which is the link opened in the host's log.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    // The game has its texts in Chinese and English; any other language is Unknown here. Chinese is the older
    // value: a Chinese system reports ChineseSimplified or ChineseTraditional.
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Report(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("MM_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "MetalMind", "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static int targetFrameRate { get; set; } = -1;
        internal static bool s_QuitRequested;

        // From the system's UI culture.
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh": return CultureInfo.CurrentUICulture.Name.Contains("Hant") || CultureInfo.CurrentUICulture.Name is "zh-TW" or "zh-HK" or "zh-MO" ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        // Asks the host to stop: UnityHost.Run plays no more frames after it (the process stays up).
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            s_QuitRequested = true;
        }

        // Opens nothing: the stand-in only logs the address.
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }
}
