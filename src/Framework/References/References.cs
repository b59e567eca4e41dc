/*
 * Loads the reference data into named sections plus an index by id. Each reference is built
 * through a table that maps its numeric "type" code to a constructor, and each section through a
 * table keyed by section name. Load must run before GetRefs, Section or Find can return anything,
 * since both stores start empty. Calling Load again rebuilds them from scratch. Parse feeds Load
 * the plain dictionaries and lists that the Extract helpers and the ReferenceReading extensions
 * read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The reference data, read once from Resources/Data/references.json: one section a
    /// ReferenceType (and the sections Ranks, Discounts and Sounds), each a list of reference
    /// dictionaries whose "type" code names their class.
    /// </summary>
    public static class References
    {
        /// <summary>
        /// Create indexes this table directly, so a "type" code not listed here throws
        /// KeyNotFoundException instead of producing null.
        /// </summary>
        private static readonly Dictionary<long, Func<Dictionary<string, object>, IReference>> classes = new Dictionary<long, Func<Dictionary<string, object>, IReference>>
        {
            { 100, d => new ReferenceCollection(d) },
            { 101, d => new ReferenceValue(d) },
            { 102, d => new ReferencePlant(d) },
            { 103, d => new ReferenceSlotFarm(d) },
            { 104, d => new ReferenceAction(d) },
            { 105, d => new ReferenceLootBox(d) },
            { 106, d => new ReferenceTimeWarp(d) },
            { 107, d => new ReferenceTimeBonus(d) },
            { 108, d => new ReferenceSilo(d) },
            { 109, d => new ReferenceRewardCounter(d) },
            { 110, d => new ReferenceBonusFarm(d) },
            { 111, d => new ReferencePurchase(d) },
            { 112, d => new ReferenceRank(d) },
            { 113, d => new ReferenceUnitHero(d) },
            { 114, d => new ReferenceBonusGrade(d) },
            { 115, d => new ReferencePriceResource(d) },
            { 116, d => new ReferencePriceAds(d) },
            { 117, d => new ReferenceRewardUniversal(d) },
            { 118, d => new ReferenceRewardEarning(d) },
            { 119, d => new ReferenceRewardWeight(d) },
            { 120, d => new RequirementTimeResource(d) }
        };

        /// <summary>
        /// Section names without an entry here, such as Ranks, Discounts or Sounds, fall back to a
        /// plain ReferenceCollection.
        /// </summary>
        private static readonly Dictionary<string, Func<Dictionary<string, object>, ReferenceCollection>> sectionClasses = new Dictionary<string, Func<Dictionary<string, object>, ReferenceCollection>>
        {
            { nameof(ReferenceType.Farm), d => new ReferenceFarm(d) },
            { nameof(ReferenceType.Plants), d => new ReferencePlants(d) },
            { nameof(ReferenceType.Slots), d => new ReferenceSlotsFarm(d) },
            { nameof(ReferenceType.PermatentBonuses), d => new ReferenceBonusesFarm(d) },
            { nameof(ReferenceType.LootBox), d => new ReferenceLootBoxesFarm(d) },
            { nameof(ReferenceType.TimeWarps), d => new ReferenceTimeWarps(d) },
            { nameof(ReferenceType.Rewards), d => new ReferenceRewardsUniversal(d) },
            { nameof(ReferenceType.Silos), d => new ReferenceSilos(d) }
        };

        /// <summary>
        /// Keyed by the section names exactly as they appear in the JSON.
        /// </summary>
        private static readonly Dictionary<string, ReferenceCollection> sections = new Dictionary<string, ReferenceCollection>();
        /// <summary>
        /// Holds only the items directly in a section; references nested inside an item, such as a
        /// bonus's grades, are not indexed here.
        /// </summary>
        private static readonly Dictionary<string, IReference> byId = new Dictionary<string, IReference>();

        public static void Load()
        {
            // Clearing first means a second Load drops everything from the previous one instead of
            // mixing the two.
            sections.Clear();
            byId.Clear();
            // The top level must be a JSON object, and each of its values an object holding an
            // "items" list, or the casts here and below throw.
            var data = (Dictionary<string, object>)Parse(Resources.Load<TextAsset>("Data/references").text);
            foreach (KeyValuePair<string, object> section in data)
            {
                var dictionary = (Dictionary<string, object>)section.Value;
                sections[section.Key] = sectionClasses.TryGetValue(section.Key, out var create) ? create(dictionary) : new ReferenceCollection(dictionary);
                foreach (IReference item in sections[section.Key].Items)
                {
                    // Items without an id stay reachable through their section but not through
                    // Find.
                    if (item.Id != null)
                    {
                        // Assignment overwrites, so an id repeated across sections resolves to the
                        // item loaded last.
                        byId[item.Id] = item;
                    }
                }
            }
        }

        public static ReferenceCollection GetRefs(ReferenceType type)
        {
            // Relies on the enum name matching the JSON section key exactly; a missing section
            // gives null.
            return Section(type.ToString());
        }

        public static ReferenceCollection Section(string name)
        {
            return sections.TryGetValue(name, out ReferenceCollection section) ? section : null;
        }

        /// <summary>
        /// The top-level reference with that id, in whatever section, or null.
        /// </summary>
        public static IReference Find(string id)
        {
            // The null check is needed because Dictionary.TryGetValue throws on a null key.
            return id != null && byId.TryGetValue(id, out IReference reference) ? reference : null;
        }

        public static IReference Create(Dictionary<string, object> data)
        {
            return data == null ? null : classes[data.Extract<long>("type")](data);
        }

        public static List<IReference> CreateAll(List<object> items)
        {
            var result = new List<IReference>();
            // A null list counts as empty, so a collection without items ends up with none.
            foreach (object item in items ?? new List<object>())
            {
                result.Add(Create((Dictionary<string, object>)item));
            }
            return result;
        }

        /// <summary>
        /// JSON as the dictionaries the game builds: objects as Dictionary&lt;string, object&gt;,
        /// arrays as List&lt;object&gt;, integers as long, other numbers as double.
        /// </summary>
        public static object Parse(string json)
        {
            // DateParseHandling.None keeps date-like strings as strings instead of turning them
            // into DateTime values.
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return Plain(JToken.ReadFrom(reader));
            }
        }

        /// <summary>
        /// Recurses through the token tree, so nested objects and arrays become nested dictionaries
        /// and lists all the way down.
        /// </summary>
        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = Plain(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(Plain(item));
                    }
                    return list;
                // Json.NET reports 5 as Integer and 5.0 as Float, so the same number may arrive as
                // long or as double; readers such as ReferenceValue accept both.
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Null:
                    return null;
                default:
                    // Any remaining scalar, such as a string or a boolean, is returned as the
                    // JValue's underlying value.
                    return ((JValue)token).Value;
            }
        }
    }
}

namespace CyreLor
{
    /// <summary>
    /// Reading the lists, colours and vectors of reference dictionaries.
    /// </summary>
    internal static class ReferenceReading
    {
        /// <summary>
        /// Each element goes through Convert.ChangeType under InvariantCulture, so [1, 2.5] read as
        /// float gives 1f and 2.5f; an element that cannot convert throws.
        /// </summary>
        public static List<T> ExtractList<T>(this Dictionary<string, object> data, string key)
        {
            var result = new List<T>();
            foreach (object item in data.Extract<List<object>>(key) ?? new List<object>())
            {
                result.Add((T)Convert.ChangeType(item, typeof(T), System.Globalization.CultureInfo.InvariantCulture));
            }
            return result;
        }

        /// <summary>
        /// Colours written "#RRGGBB" or "#RRGGBBAA".
        /// </summary>
        public static List<Color> ExtractColors(this Dictionary<string, object> data, string key)
        {
            var result = new List<Color>();
            foreach (string hex in data.ExtractList<string>(key))
            {
                // Reads two hex digits starting at i, with index 1 skipping the "#". A channel
                // past the end of the string defaults to 1, so "#FF8000" gives (1, 0.502, 0, 1)
                // with full alpha.
                float Part(int i) => i + 2 <= hex.Length ? Convert.ToInt32(hex.Substring(i, 2), 16) / 255f : 1f;
                result.Add(new Color(Part(1), Part(3), Part(5), Part(7)));
            }
            return result;
        }

        public static Vector2 ExtractVector(this Dictionary<string, object> data, string key)
        {
            List<float> values = data.ExtractList<float>(key);
            // Fewer than two numbers gives Vector2.zero; numbers after the second are ignored.
            return values.Count < 2 ? Vector2.zero : new Vector2(values[0], values[1]);
        }
    }
}
