// The start: the host's part only. Boots "InitScene", lets the game's own start-up run, builds the
// main menu's objects when the game loads it, then reads commands from standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityHost;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Host.Echo = Console.WriteLine;
            // Scene builders are registered before Host.Start, so the main menu's objects are
            // built whenever the game loads main.
            Scenes.Register();
            Host.Start();
            Host.Step(0.1f);
            Console.WriteLine("commands: tap X Y | drag X1 Y1 X2 Y2 [seconds] | wait SECONDS | key NAME | quit");
            string line;
            // Ends when the game requests quitting, when input runs out, or on the quit command,
            // which returns from Main.
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Several spaces count as one separator; an empty or all-space line gives no words
                // and is skipped.
                string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0) continue;
                try
                {
                    switch (a[0])
                    {
                        case "tap": Host.Tap(new Vector2(F(a[1]), F(a[2]))); break;
                        // Example: drag 100 200 400 200 lasts 0.3 seconds, the default when there
                        // is no sixth word.
                        case "drag": Host.Drag(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), a.Length > 5 ? F(a[5]) : 0.3f); break;
                        case "wait": Host.Step(F(a[1])); break;
                        case "key": Host.PressKey(Enum.Parse<KeyCode>(a[1], true)); break;
                        case "quit": return;
                        default: Console.WriteLine("unknown command: " + a[0]); break;
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
                {
                    // Missing words, unreadable numbers and unknown key names only print this; any
                    // other exception leaves Main.
                    Console.WriteLine("bad command: " + line);
                }
            }
        }

        /// <summary>
        /// Invariant culture keeps the decimal point a dot whatever the system locale is.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    }
}
