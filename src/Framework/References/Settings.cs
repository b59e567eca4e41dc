/*
 * Clamper holds a current value together with its bounds, and Settings maps each SettingName to
 * one Clamper, read from a reference's "settings" dictionary. Both write the same shapes they
 * read: a Clamper as the three-number list [min, max, current], and Settings as a dictionary keyed
 * by setting name.
 */
using System;
using System.Collections.Generic;

namespace CyreLor
{
    /// <summary>
    /// A value kept between a lower and an upper bound.
    /// </summary>
    [Serializable]
    public class Clamper
    {
        private float min;
        public float Max;
        public float current;

        public Clamper(float min, float max, float current)
        {
            this.min = min;
            Max = max;
            this.current = current;
        }

        public static implicit operator float(Clamper clamper)
        {
            return clamper.current;
        }

        public static Clamper operator -(Clamper clamper, float value)
        {
            // The result is clamped to the bounds, so Clamper(0, 10, 3) - 5 gives current 0, not
            // -2. A negative value pushes current up, but no further than Max.
            return new Clamper(clamper.min, clamper.Max, Math.Max(clamper.min, Math.Min(clamper.Max, clamper.current - value)));
        }

        public List<object> Serialize()
        {
            return new List<object> { (double)min, (double)Max, (double)current };
        }

        public static Clamper Deserealize(object data)
        {
            // A bare number becomes a fixed value, so 30 gives min, max and current all 30.
            if (data is long || data is double)
            {
                float value = Convert.ToSingle(data);
                return new Clamper(value, value, value);
            }
            var values = data as List<object> ?? new List<object>();
            // Missing list entries read as 0, so [5] gives (5, 0, 0); anything that is neither a
            // list nor a number gives all zeros.
            float At(int i) => i < values.Count ? Convert.ToSingle(values[i]) : 0f;
            return new Clamper(At(0), At(1), At(2));
        }
    }

    /// <summary>
    /// The named values of a reference (durations, earnings, weights, counts).
    /// </summary>
    public class Settings
    {
        private readonly Dictionary<SettingName, Clamper> values = new Dictionary<SettingName, Clamper>();

        public Settings()
        {
        }

        public Settings(Dictionary<string, object> data)
        {
            foreach (KeyValuePair<string, object> value in data ?? new Dictionary<string, object>())
            {
                Set(value.Key.ToEnum(SettingName.Earning), Clamper.Deserealize(value.Value));
            }
        }

        /// <summary>
        /// The value of that name; zero where the reference has none.
        /// </summary>
        public Clamper this[SettingName name]
        {
            // A missing name gets a fresh zero Clamper on each call, and it is not stored, so
            // changing it leaves the settings untouched.
            get { return values.TryGetValue(name, out Clamper value) ? value : new Clamper(0, 0, 0); }
        }

        public void Set(SettingName name, Clamper value)
        {
            // Overwrites, so a repeated name keeps the last value set.
            values[name] = value;
        }

        public Dictionary<string, object> Serialize()
        {
            var data = new Dictionary<string, object>();
            foreach (KeyValuePair<SettingName, Clamper> value in values)
            {
                data[value.Key.ToString()] = value.Value.Serialize();
            }
            return data;
        }
    }
}
