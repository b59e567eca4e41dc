using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CyreLor.UI;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// The game's helpers: time, chance, item creation, strings, numbers and the reading of
    /// message parameters and saved dictionaries.
    /// </summary>
    public static class ExtensionMethods
    {
        public static readonly System.Random Random = new System.Random();

        private static readonly string[] numberSuffixes = { "", "K", "M", "B", "T" };

        /// <summary>
        /// Wall-clock seconds.
        /// </summary>
        public static double CurrentTime()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000d;
        }

        /// <summary>
        /// A whole number below max; with negative, above -max as well.
        /// </summary>
        public static int GetRnd(int max, bool negative = false)
        {
            return negative ? Random.Next(-max + 1, max) : Random.Next(max);
        }

        public static float GetRndF(float max, bool negative = false)
        {
            float value = (float)Random.NextDouble() * max;
            return negative && _50x50() ? -value : value;
        }

        public static int GetRandom(int min, int max)
        {
            return Random.Next(min, max);
        }

        public static bool _50x50()
        {
            return Random.Next(2) == 0;
        }

        public static T GetAtRandom<T>(this List<T> list)
        {
            return list.Count == 0 ? default(T) : list[Random.Next(list.Count)];
        }

        /// <summary>
        /// Makes an item from the prefab of its type under the parent and initializes it.
        /// </summary>
        public static IUIItem Create(this UIItemType type, Transform parent, params object[] parameters)
        {
            GameObject item = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(UIItems.Prefabs[type]), parent);
            IUIItem result = item.GetComponent<IUIItem>();
            result.Initialize(parameters);
            return result;
        }

        public static string Translate(this string key)
        {
            ILocalization localization = StaticType.Localization.Instance<ILocalization>();
            return localization != null && localization.TryLocalize(key, out string value) ? value : key;
        }

        /// <summary>
        /// The text inside a rich-text tag: "color:red" gives &lt;color=red&gt;text&lt;/color&gt;.
        /// </summary>
        public static string FormatString(this string text, string format)
        {
            string[] parts = format.Split(new[] { ':' }, 2);
            return parts.Length == 2 ? $"<{parts[0]}={parts[1]}>{text}</{parts[0]}>" : $"<{format}>{text}</{format}>";
        }

        public static string ToHex(Color color)
        {
            int Byte(float value) => Mathf.RoundToInt(Mathf.Clamp01(value) * 255);
            return $"#{Byte(color.r):X2}{Byte(color.g):X2}{Byte(color.b):X2}";
        }

        public static Color SetAlpha(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>
        /// The position of the index-th of count items of the given size and spacing, centred on 0.
        /// </summary>
        public static float GetCenteredItemPos(int count, int index, float size, float spacing)
        {
            return (index - (count - 1) / 2f) * (size + spacing);
        }

        /// <summary>
        /// A number in short form with digits significant digits: 1234567 gives "1.235M".
        /// </summary>
        public static string ToFormatNumberFarm(this double value, int digits = 4)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                return "0";
            }
            double number = Math.Abs(value);
            int group = number < 1000 ? 0 : (int)Math.Floor(Math.Log10(number) / 3);
            double mantissa = number / Math.Pow(1000, group);
            int decimals = Math.Max(0, digits - (mantissa < 1 ? 1 : (int)Math.Floor(Math.Log10(mantissa)) + 1));
            mantissa = Math.Round(mantissa, Math.Min(decimals, 15));
            if (group > 0 && mantissa >= 1000)
            {
                group++;
                mantissa /= 1000;
            }
            return (value < 0 ? "-" : "") + mantissa.ToString("0.###############", CultureInfo.InvariantCulture) + NumberSuffix(group);
        }

        private static string NumberSuffix(int group)
        {
            if (group < numberSuffixes.Length)
            {
                return numberSuffixes[group];
            }
            int index = group - numberSuffixes.Length;
            return ((char)('a' + index / 26 % 26)).ToString() + (char)('a' + index % 26);
        }

        /// <summary>
        /// A duration as its largest parts units ("1h 5m"), or with digital as "01:05"; the other
        /// flags write units upper-case, without spaces, pad the first part, keep zero parts and
        /// write the units' full names.
        /// </summary>
        public static string GetTimeString(this int seconds, int parts = 2, bool digital = false, bool upper = false, bool noSpaces = false, bool padded = false, bool keepZeros = false, bool fullNames = false)
        {
            seconds = Math.Max(0, seconds);
            int[] values = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
            string[] units = { "d", "h", "m", "s" };
            string[] names = { "time_days", "time_hours", "time_minutes", "time_seconds" };

            int first = 0;
            while (first < 3 && values[first] == 0)
            {
                first++;
            }
            parts = Math.Max(1, Math.Min(parts, 4));
            int last = Math.Min(3, first + parts - 1);
            if (digital)
            {
                first = keepZeros ? 4 - parts : Math.Max(Math.Min(first, 2), 4 - parts);
                last = 3;
            }

            var result = new StringBuilder();
            for (int i = first; i <= last; i++)
            {
                if (digital)
                {
                    result.Append(i > first ? ":" : "").Append(values[i].ToString(i > first || padded ? "00" : "0"));
                }
                else if (values[i] > 0 || keepZeros || i == first)
                {
                    string unit = fullNames ? values[i].GetLocatizedInclination(names[i], false) : units[i];
                    unit = upper ? unit.ToUpperInvariant() : unit;
                    result.Append(result.Length > 0 && !noSpaces ? " " : "").Append(values[i].ToString(padded && i == first ? "00" : "0")).Append(fullNames ? " " : "").Append(unit);
                }
            }
            return result.ToString();
        }

        public static string GetDigitTimeString(this int seconds, int parts, bool keepZeros, bool padded)
        {
            return seconds.GetTimeString(parts, true, padded: padded, keepZeros: keepZeros);
        }

        public static string ToTime(float seconds)
        {
            return ((int)seconds).GetTimeString(3, true, padded: true);
        }

        /// <summary>
        /// The plural form of a word for the count ("3 counts"); the word's string holds its forms
        /// split by '|', in the order the current language's rule numbers them.
        /// </summary>
        public static string GetLocatizedInclination(this int count, string key, bool withNumber)
        {
            string[] forms = key.Translate().Split('|');
            ILocalization localization = StaticType.Localization.Instance<ILocalization>();
            int form = PluralForm(count, localization?.Language ?? SystemLanguage.English);
            string word = forms[Math.Min(form, forms.Length - 1)];
            return withNumber ? count + " " + word : word;
        }

        private static int PluralForm(int count, SystemLanguage language)
        {
            int n = Math.Abs(count);
            if (language == SystemLanguage.Russian || language == SystemLanguage.Ukrainian || language == SystemLanguage.Belarusian)
            {
                return n % 10 == 1 && n % 100 != 11 ? 0 : n % 10 >= 2 && n % 10 <= 4 && (n % 100 < 10 || n % 100 >= 20) ? 1 : 2;
            }
            return n == 1 ? 0 : 1;
        }

        /// <summary>
        /// parameters[index] when it is a T, else the first parameter that is a T, else default.
        /// </summary>
        public static T Get<T>(this object[] parameters, int index)
        {
            if (parameters == null)
            {
                return default(T);
            }
            if (index >= 0 && index < parameters.Length && parameters[index] is T exact)
            {
                return exact;
            }
            foreach (object parameter in parameters)
            {
                if (parameter is T value)
                {
                    return value;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The first whole-number parameter, or 0.
        /// </summary>
        public static int Int(this object[] parameters)
        {
            foreach (object parameter in parameters ?? new object[0])
            {
                if (parameter is int || parameter is long || parameter is short || parameter is byte)
                {
                    return Convert.ToInt32(parameter);
                }
            }
            return 0;
        }

        public static string Str(this object[] parameters)
        {
            return parameters.Get<string>(0) ?? "";
        }

        /// <summary>
        /// The value under the key as a T, or default(T) where the key is missing.
        /// </summary>
        public static T Extract<T>(this Dictionary<string, object> data, string key)
        {
            if (data == null || key == null || !data.TryGetValue(key, out object value) || value == null)
            {
                return default(T);
            }
            if (value is T result)
            {
                return result;
            }
            if (typeof(T).IsEnum && value is string name)
            {
                return name.ToEnum(default(T));
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            return default(T);
        }

        public static T ToEnum<T>(this string name, T fallback)
        {
            return name != null && Enum.TryParse(typeof(T), name, out object value) ? (T)value : fallback;
        }
    }
}
