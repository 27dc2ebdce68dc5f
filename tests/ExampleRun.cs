// Runs the example as a player does, in a process of its own (the game keeps its state in
// statics, as Unity scripts do), with a fresh prefs file unless one is given.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
    public static class ExampleRun
    {
        public static string NewPrefs() => Path.Combine(Path.GetTempPath(), $"golf-prefs-{Guid.NewGuid():N}.json");

        /// <summary>Plays the script (one command a line) and returns what the example printed.</summary>
        public static string Play(string script, string prefs = null, params string[] args)
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "Example.dll");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(dll);
            info.ArgumentList.Add("--prefs");
            info.ArgumentList.Add(prefs ?? NewPrefs());
            foreach (var a in args) info.ArgumentList.Add(a);
            using var process = Process.Start(info);
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(script.Replace("\r", ""));
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            var errors = error.Result;
            if (errors.Contains("Exception")) throw new Exception("the game threw:\n" + errors + "\n--- output ---\n" + output);
            return output;
        }
    }
}
