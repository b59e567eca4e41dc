// Stand-in for UnityEngine's Application: play state, data folder, device language and quitting.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static event Action quitting;

        public static bool isPlaying => true;

        public static string persistentDataPath
        {
            get
            {
                var path = DataPath();
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static string DataPath()
        {
            var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "CyreLor", "Farm");
            return path;
        }

        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

        public static void Quit() => Engine.Quit();

        internal static void RaiseQuitting()
        {
            try
            {
                quitting?.Invoke();
            }
            catch (Exception ex)
            {
                Lifecycle.Report(ex);
            }
        }
    }
}
