using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace FarmHost
{
    /// <summary>
    /// Starts the farm and runs it at real time, taking one line at a time from standard input:
    /// tap PATH, key NAME, wait SECONDS, screen, quit. The end of input quits too.
    /// </summary>
    public static class Program
    {
        private const float SettleSeconds = 0.2f;

        public static void Main()
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Scene scene = Scene.Start();
            var clock = Stopwatch.StartNew();
            double last = 0;
            double busyUntil = 0;

            void Frame()
            {
                double now = clock.Elapsed.TotalSeconds;
                Engine.Step((float)Math.Min(now - last, 0.25));
                last = now;
                Thread.Sleep(Math.Max(0, (int)((last + Scene.FrameTime - clock.Elapsed.TotalSeconds) * 1000)));
            }

            // The loading screen's caption is printed each time it changes, as a screen shows it.
            string caption = "";
            while (!scene.Loaded)
            {
                Frame();
                string shown = scene.Find("WindowLoadingScreen/percentText").GetComponent<TMPro.TMP_Text>().text;
                if (shown != caption)
                {
                    Console.WriteLine(caption = shown);
                }
            }
            busyUntil = clock.Elapsed.TotalSeconds + 0.5;
            while (true)
            {
                if (clock.Elapsed.TotalSeconds >= busyUntil && (lines.TryTake(out string line) || lines.IsCompleted))
                {
                    if (line == null || !Run(scene, line.Trim(), ref busyUntil, clock.Elapsed.TotalSeconds))
                    {
                        break;
                    }
                }
                Frame();
            }
            Engine.Quit();
        }

        /// <summary>
        /// Carries out one line; false to quit.
        /// </summary>
        private static bool Run(Scene scene, string line, ref double busyUntil, double now)
        {
            string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            busyUntil = now + SettleSeconds;
            switch (words.Length > 0 ? words[0] : "")
            {
                case "":
                    break;
                case "tap":
                    if (!scene.Tap(argument))
                    {
                        Console.WriteLine("nothing to tap at " + argument);
                    }
                    break;
                case "key":
                    if (Enum.TryParse(argument, true, out KeyCode key))
                    {
                        Input.PressKey(key);
                    }
                    else
                    {
                        Console.WriteLine("no key " + argument);
                    }
                    break;
                case "wait":
                    busyUntil = now + double.Parse(argument, CultureInfo.InvariantCulture);
                    break;
                case "screen":
                    Console.Write(scene.Screen());
                    Console.WriteLine();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown: " + line + " (tap PATH, key NAME, wait SECONDS, screen, quit)");
                    break;
            }
            return true;
        }
    }
}
