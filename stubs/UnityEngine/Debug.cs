// Stand-in for UnityEngine's Debug: logging into Player.log like a player build (nothing on the console).
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        public static void LogError(object message) => PlayerLog.Write("Error: " + Text(message));

        public static void LogFormat(string format, params object[] args) => PlayerLog.Write(Format(format, args));

        static string Text(object message) => message?.ToString() ?? "Null";

        static string Format(string format, object[] args) =>
            string.Format(CultureInfo.InvariantCulture, format ?? "", args ?? Array.Empty<object>());
    }
}
