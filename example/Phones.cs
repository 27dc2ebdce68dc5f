// The example's `phone` commands: AirConsole devices joining, leaving and sending messages, and the
// per-phone saved data kept in a file next to the prefs file between sessions.
using System.IO;
using NDream.AirConsole;

namespace Example
{
    public static class Phones
    {
        /// <summary>`phone join ID NICKNAME`, `phone leave ID` or `phone ID JSON`; one line when it cannot be done.</summary>
        public static void Run(string[] args, string line, TextWriter output)
        {
            var console = AirConsole.instance;
            if (console == null || !console.isActiveAndEnabled)
            {
                output.WriteLine("AirConsole is off (start with --social airconsole)");
                return;
            }
            int id;
            switch (args[0])
            {
                case "join":
                    var nickname = line.Split(' ', 4, System.StringSplitOptions.RemoveEmptyEntries)[3].Trim();
                    if (!int.TryParse(args[1], out id) || !console.Join(id, nickname))
                        output.WriteLine($"phone {args[1]} cannot join (an id from 1 up, not connected)");
                    break;
                case "leave":
                    if (!int.TryParse(args[1], out id) || !console.Leave(id))
                        output.WriteLine($"phone {args[1]} is not connected");
                    break;
                default:
                    var json = line.Split(' ', 3, System.StringSplitOptions.RemoveEmptyEntries)[2].Trim();
                    if (!int.TryParse(args[0], out id) || console.GetControllerDeviceIds().IndexOf(id) < 0)
                        output.WriteLine($"phone {args[0]} is not connected");
                    else if (!console.Deliver(id, json))
                        output.WriteLine($"bad JSON from phone {id}: {json}");
                    break;
            }
        }

        private static string FileFor(string prefsFile) => prefsFile + ".airconsole.json";

        /// <summary>Loads the phones' saved data of earlier sessions.</summary>
        public static void Load(string prefsFile)
        {
            var file = FileFor(prefsFile);
            AirConsole.PersistentJson = File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>Keeps the phones' saved data for the next session, when there is any.</summary>
        public static void Save(string prefsFile)
        {
            if (AirConsole.PersistentStore.Count > 0)
                File.WriteAllText(FileFor(prefsFile), AirConsole.PersistentJson);
        }
    }
}
