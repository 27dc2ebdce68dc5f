// Plays Unity's part: registers the two scene builders, loads "Menu", then runs frames from typed
// commands (see README.md). PlayerPrefs persist in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Options();
            string script = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--prefs": options.PrefsFile = args[++i]; break;
                    case "--platform": options.Platform = args[++i]; break;
                    case "--social": options.Social = args[++i].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim().ToLowerInvariant()).ToList(); break;
                    default: script = args[i]; break;
                }
            }
            if (!Enum.TryParse(options.Platform, out RuntimePlatform platform))
            {
                Console.WriteLine($"unknown platform: {options.Platform}");
                return 2;
            }
            var unknown = options.Social.Where(s => !Options.SocialNames.Contains(s)).ToList();
            if (unknown.Count > 0)
            {
                Console.WriteLine($"unknown social platform: {string.Join(", ", unknown)}");
                return 2;
            }
            Application.platform = platform;
            // Phones report touch; the mouse commands stand in for a finger there.
            Input.touchSupported = platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
            using var reader = script == null ? Console.In : new StreamReader(script);
            var game = new Game(options, Console.Out);
            game.Start();
            string line;
            while (!game.Ended && (line = reader.ReadLine()) != null)
            {
                game.Execute(line);
            }
            game.Stop();
            return 0;
        }
    }

    public class Options
    {
        public static readonly string[] SocialNames = { "gamejolt", "googleplay", "kartridge", "airconsole", "expo" };
        public string PrefsFile = "prefs.json";
        public string Platform = nameof(RuntimePlatform.LinuxPlayer);
        public List<string> Social = new List<string>();
        public bool Has(string social) => Social.Contains(social);
    }
}
