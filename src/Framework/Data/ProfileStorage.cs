using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The saved profile: JSON in Application.persistentDataPath.
    /// </summary>
    public static class ProfileStorage
    {
        public static string Path => System.IO.Path.Combine(Application.persistentDataPath, "profile.json");

        /// <summary>
        /// The saved profile, or null where there is none.
        /// </summary>
        public static Dictionary<string, object> Read()
        {
            return File.Exists(Path) ? References.Parse(File.ReadAllText(Path)) as Dictionary<string, object> : null;
        }

        public static void Write(ProfileBase profile)
        {
            File.WriteAllText(Path, JsonConvert.SerializeObject(profile.Serialize(), Formatting.Indented));
        }
    }
}
