// Stand-in for UnityEngine's Application: play state, data folder and device language.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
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
            // An environment variable, when set, replaces the path, unlike Unity.
            var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "CyreLor", "Farm");
            return path;
        }

        /// <summary>
        /// Only Russian or English, unlike Unity.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
    }
}
