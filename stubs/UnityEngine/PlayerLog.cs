// Stand-in for Unity's Player.log: a buffered log file in Application.persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    internal static class PlayerLog
    {
        static StreamWriter writer;
        static string openPath;

        static PlayerLog()
        {
            AppDomain.CurrentDomain.ProcessExit += (_, _) => Flush();
        }

        internal static void Write(string text)
        {
            var path = Path.Combine(Application.DataPath(), "Player.log");
            if (writer == null || path != openPath)
            {
                writer?.Dispose();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
                writer = new StreamWriter(stream);
                openPath = path;
            }
            writer.WriteLine(text);
        }

        internal static void Flush() => writer?.Flush();
    }
}
