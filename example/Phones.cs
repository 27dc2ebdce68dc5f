// The example's `phone` commands: AirConsole devices joining, leaving and sending messages.
using System.IO;

namespace Example
{
    public static class Phones
    {
        public static void Run(string[] args, string line, TextWriter output)
        {
            output.WriteLine("AirConsole is not wired yet");
        }
    }
}
