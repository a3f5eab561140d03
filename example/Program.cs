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
            // The user works the app: the phone's screen is on and the app in front (so a button's click or hold during a
            // trip opens the catch or gear screen at once, as on a phone in the hand).
            ((Android.OS.PowerManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.PowerService)).IsInteractive = true;
            ((AndroidX.Lifecycle.ProcessLifecycleOwner)AndroidX.Lifecycle.ProcessLifecycleOwner.Get()).MoveToForeground(true);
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
