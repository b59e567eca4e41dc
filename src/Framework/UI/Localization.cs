/*
 * Loads every language's strings from one JSON resource and answers lookups in the current
 * language. The current language is the system's when it has strings and English otherwise.
 * SetSystemLanguage stores a choice in the strings.language data item, and Restore reads it back.
 * Coroutines runs routines on its own behaviour for callers that are not behaviours.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public interface ILocalization
    {
        SystemLanguage Language { get; }
        bool TryLocalize(string key, out string value);
        List<SystemLanguage> GetAvailableLanguages();
        void SetSystemLanguage(SystemLanguage language);
    }

    /// <summary>
    /// The strings of every language, from Resources/Data/strings.json. The language is the
    /// system's where the game has it, until the player picks one (kept in strings.language).
    /// </summary>
    public class Localization : ILocalization
    {
        /// <summary>
        /// Maps each language to its parsed key/value map; values stay objects until Extract reads
        /// them at lookup.
        /// </summary>
        private readonly Dictionary<SystemLanguage, Dictionary<string, object>> strings = new Dictionary<SystemLanguage, Dictionary<string, object>>();

        public SystemLanguage Language { get; private set; } = SystemLanguage.English;

        public Localization()
        {
            var data = (Dictionary<string, object>)References.Parse(Resources.Load<TextAsset>("Data/strings").text);
            foreach (KeyValuePair<string, object> language in data)
            {
                // Each top-level key is turned into a SystemLanguage by ToEnum with Unknown as its
                // fallback argument; a later key naming the same language replaces the earlier
                // map.
                strings[language.Key.ToEnum(SystemLanguage.Unknown)] = (Dictionary<string, object>)language.Value;
            }
            if (strings.ContainsKey(Application.systemLanguage))
            {
                Language = Application.systemLanguage;
            }
        }

        public bool TryLocalize(string key, out string value)
        {
            // value is null when the current language has no map or Extract yields nothing for the
            // key, and the result is then false.
            value = strings.TryGetValue(Language, out Dictionary<string, object> texts) ? texts.Extract<string>(key) : null;
            return value != null;
        }

        public List<SystemLanguage> GetAvailableLanguages()
        {
            return new List<SystemLanguage>(strings.Keys);
        }

        public void SetSystemLanguage(SystemLanguage language)
        {
            // Language is never set to a language without strings.
            if (!strings.ContainsKey(language))
            {
                return;
            }
            Language = language;
            ReferenceType.Strings.GetData<DataString>("strings.language")?.Set(language.ToString());
        }

        /// <summary>
        /// Takes the language the player picked before, if any.
        /// </summary>
        public void Restore()
        {
            // A missing data item gives a null string; whatever ToEnum makes of it is taken only
            // if that language has strings.
            string saved = ReferenceType.Strings.GetData<DataString>("strings.language")?.Value;
            SystemLanguage language = saved.ToEnum(SystemLanguage.Unknown);
            if (strings.ContainsKey(language))
            {
                Language = language;
            }
        }
    }

    public interface ICoroutines
    {
        Coroutine StartStaticCoroutine(object owner, System.Collections.IEnumerator routine);
    }

    /// <summary>
    /// Runs coroutines for objects that are not behaviours of the scene.
    /// </summary>
    public class Coroutines : MonoBehaviour, ICoroutines
    {
        public Coroutine StartStaticCoroutine(object owner, System.Collections.IEnumerator routine)
        {
            return StartCoroutine(routine);
        }
    }
}
