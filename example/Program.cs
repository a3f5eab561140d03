using System;
using System.Threading.Tasks;
using LorveNex.Droid;

namespace LorveNex.Example
{
    /// <summary>
    /// Starts the app as Android would and is its screen: reads commands from standard input (see
    /// AppHost.Execute; "help" lists them) until "quit" or the end of the input.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            // What the app writes to the console goes where Android puts it, a log (here in the data folder).
            var screen = Console.Out;
            var host = await AppHost.StartAsync(log: Console.SetOut);
            screen.WriteLine($"data folder: {host.DataFolder} (app log: logcat.txt)");
            screen.WriteLine($"server: {Environment.GetEnvironmentVariable(Setup.ServerUrlSetting) ?? "the build's own"}");
            screen.Write(await host.Execute("screen"));
            while (true)
            {
                if (!Console.IsInputRedirected)
                    screen.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit")
                    break;
                if (Console.IsInputRedirected && line.Trim().Length > 0)
                    screen.WriteLine("> " + line.Trim());
                screen.Write(await host.Execute(line));
            }
        }
    }
}
