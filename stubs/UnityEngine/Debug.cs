// Stand-in for UnityEngine's Debug: logging into Player.log like a player build (nothing on the console).
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogError(object message) => PlayerLog.Write("Error: " + Text(message));

        public static void LogFormat(string format, params object[] args) => PlayerLog.Write(Format(format, args));

        static string Text(object message)
        {
            try { return message?.ToString() ?? "Null"; }
            catch (Exception ex) { return "(ToString failed: " + ex.Message + ")"; }
        }

        static string Format(string format, object[] args)
        {
            try
            {
                return string.Format(CultureInfo.InvariantCulture, format ?? "", args ?? Array.Empty<object>());
            }
            catch (Exception)
            {
                var parts = new string[args?.Length ?? 0];
                for (int i = 0; i < parts.Length; i++) parts[i] = Text(args[i]);
                return (format ?? "") + " [" + string.Join(", ", parts) + "]";
            }
        }
    }
}
