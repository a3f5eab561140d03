using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MvvmCross;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using ApiServer;
using LorveNex.Droid;
using LorveNex.Example;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Badges;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.ListItems;
using Xunit;

// One app per process, as on a device: the job test classes take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorveNex.JobTests
{
    /// <summary>
    /// The program as the example starts it: the backend stand-in on a free loopback port, the app
    /// pointed at it through Setup's server setting and started through MainApplication, once per
    /// process. Each test class signs in as an angler of its own, so its data (and the app's per-user
    /// data folder) starts empty; the test then drives the screens as a user's typing and taps would.
    /// </summary>
    public abstract class JobTestBase
    {
        protected const string Password = "Angler-pass-1";

        static readonly Lazy<Task<AppHost>> Started = new Lazy<Task<AppHost>>(async () =>
        {
            var server = Server.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            await server.StartAsync();
            Environment.SetEnvironmentVariable(Setup.ServerUrlSetting, server.Urls.First());
            return await AppHost.StartAsync();
        });

        protected AppHost App => Started.Value.GetAwaiter().GetResult();

        /// <summary>Runs typed commands, one a line, and returns what the screen showed for the last.</summary>
        protected async Task<string> Do(params string[] lines)
        {
            var shown = string.Empty;
            foreach (var line in lines)
            {
                // A badge or challenge pop-up that came meanwhile is closed first, as the angler would close it
                // (a line that waits, or taps a pop-up's own buttons, leaves it).
                if (!line.StartsWith("wait") && !line.Contains("CloseCommand") && !line.Contains("NextCommand"))
                    await CloseBadge(0);
                shown = await App.Execute(line);
                Assert.DoesNotContain("error: ", shown);
            }
            return shown;
        }

        /// <summary>The view model of the newest screen, as the given type.</summary>
        protected T Current<T>() where T : class
            => App.Visible.Select(v => v.ViewModel).OfType<T>().FirstOrDefault()
               ?? throw new Xunit.Sdk.XunitException($"{typeof(T).Name} is not on screen; screen is {App.Screen()}");

        /// <summary>Waits until the condition holds (a screen came, a list filled), polling; fails after a generous deadline.</summary>
        protected async Task WaitFor(Func<bool> condition, string what)
        {
            for (var deadline = DateTime.UtcNow.AddSeconds(30); !condition(); await Task.Delay(100))
                if (DateTime.UtcNow > deadline)
                    throw new Xunit.Sdk.XunitException($"{what} did not come; screen is {App.Screen()}");
        }

        /// <summary>Waits until a screen of the view model's type is on screen.</summary>
        protected Task WaitFor<T>() => WaitFor(() => App.Visible.Any(v => v.ViewModel is T), typeof(T).Name);

        /// <summary>Waits until a screen on view has the command or property (the screen that has it came).</summary>
        protected Task WaitFor(string member)
            => WaitFor(() => App.Visible.Any(v => v.ViewModel?.GetType().GetProperties().Any(p => p.Name == member) == true), member);

        /// <summary>The device is at the position (lat lon); from the Feed tab, the Map tab as OpenMapTab() opens it.</summary>
        protected async Task OpenMapTab(string position)
        {
            await Do("location " + position, "set BottomNavBar.SelectedTabIndex 0");
            await OpenMapTab();
        }

        /// <summary>Taps the Map tab and waits for the map in front, past the tutorial a first visit on this device shows (Skip).</summary>
        protected async Task OpenMapTab()
        {
            var firstVisit = !Mvx.IoCProvider.Resolve<PelraRio.IPreferencesProvider>().GetPreferenceBool("FishModeTutorialViewed");
            await Do("set BottomNavBar.SelectedTabIndex 2");
            if (firstVisit)
            {
                await WaitFor<FishModeTutorialViewModel>();
                await Do("tap SkipCommand");
            }
            await WaitFor(() => App.Current?.ViewModel is FishMapViewModel, "the map");
        }

        /// <summary>
        /// Signs out if needed, creates an account through the app's register screen, completes the
        /// profile it asks for, closes the what's-new page a new login shows, and lands on the main
        /// screen with its bottom bar. Returns the e-mail.
        /// </summary>
        protected async Task<string> SignUpNewAngler(string name)
        {
            var tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var email = $"{name}-{tag}@example.com".ToLowerInvariant();
            await SignOut();
            await Do("tap CommandToRegister", $"set Email {email}", $"set Password {Password}", $"set ConfirmPassword {Password}", "tap CommandToContinue");
            await WaitFor("Firstname"); // the profile screen comes once the server has answered
            await Do($"set Firstname {name}", "set Lastname Angler", $"set UserHandle {name}{tag}", "tap SaveCommand");
            await DismissWhatsNew();
            // The main screen shows its bar and the what's-new page from two handlers of its own, in either order
            // and later on a busy machine: tried again until the bar is there.
            for (var i = 0; i < 20 && (await App.Execute("set BottomNavBar.SelectedTabIndex 0")).Contains("error: "); i++)
            {
                await Task.Delay(500);
                if (App.Current?.ViewModel is EmbeddedWebViewViewModel)
                    await Do("back");
            }
            // The bar's selected tab is kept while the angler stays signed in (a tab tapped again is ignored): tap Feed first.
            await Do("set BottomNavBar.SelectedTabIndex 0");
            Current<BottomNavBarViewModel>();
            return email;
        }

        /// <summary>Taps the row with the title in the newest screen's settings list (its ItemSelectedCommand).</summary>
        protected Task<string> TapRow(string title)
        {
            var rows = ((System.Collections.IEnumerable)App.Value("ItemViewModels")).Cast<SettingsItemViewModel>().ToList();
            return Do("screen ItemViewModels", $"tap ItemSelectedCommand #{rows.FindIndex(r => r.Title == title) + 1}");
        }

        /// <summary>
        /// Closes the what's-new page the main screen opens once per user and version (once the server has
        /// answered, which may be after the main screen has settled).
        /// </summary>
        protected async Task DismissWhatsNew()
        {
            for (var i = 0; i < 50 && !(App.Current?.ViewModel is EmbeddedWebViewViewModel); i++)
                await Task.Delay(100);
            if (App.Current?.ViewModel is EmbeddedWebViewViewModel)
                await Do("back");
        }

        /// <summary>
        /// Closes the pop-ups the app queues one after another (earned badges, a completed challenge) with their
        /// Close button (CloseCommand), waiting up to the given seconds for one to come. The head closes them so
        /// only: the system back button finishes the pop-up's activity, and the queue waits for a close forever.
        /// </summary>
        protected async Task CloseBadge(double seconds = 1)
        {
            for (var until = DateTime.UtcNow.AddSeconds(seconds); ;)
                if (App.Visible.Select(v => v.ViewModel).FirstOrDefault(vm => vm is BadgeEarnedViewModel || vm is UserChallengeDetailsViewModel) is object popup)
                {
                    await Do($"tap {popup.GetType().Name}.CloseCommand");
                    until = DateTime.UtcNow.AddSeconds(0.5); // the next one follows
                }
                else if (DateTime.UtcNow < until)
                    await Task.Delay(100);
                else
                    return;
        }

        /// <summary>The number the screen (or the listing given) gives the row whose text contains the given words.</summary>
        protected int Row(string text, string listing = null)
        {
            var line = (listing ?? App.Screen()).Split('\n').First(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\[\d+\]"));
            return int.Parse(Regex.Match(line, @"\[(\d+)\]").Groups[1].Value);
        }

        /// <summary>Picks the item of the screen's list with the name, as the angler picks it in the picker on screen bound to the property.</summary>
        protected async Task Pick(string property, string list, string name)
            => await Do($"set {property} #{Row($"Name=\"{name}\"", await Do("screen " + list))}");

        /// <summary>The device reports an event through the head's plugin, as its library's callback does.</summary>
        protected static void DeviceReports(string deviceEvent, object argument)
        {
            var plugin = Mvx.IoCProvider.Resolve<PelraRio.Common.Providers.IDevicesPlugin>();
            var handler = (Delegate)plugin.GetType().GetField(deviceEvent, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plugin);
            Assert.NotNull(handler);
            handler.DynamicInvoke(plugin, argument);
        }

        /// <summary>The message of the newest open dialog that waits for the user (a message, a prompt).</summary>
        protected string DialogMessage()
            => App.Dialogs.OfType<AlertDialog>().LastOrDefault(d => !(d is ProgressDialog))?.Message;

        /// <summary>
        /// Signs out as the app does (the Sign Out command); signed out already, closes open dialogs and
        /// goes back to the first screen.
        /// </summary>
        protected async Task SignOut()
        {
            if (App != null && PelraRio.LoginManager.UserIsLoggedIn)
            {
                // A trip a failed job left running is stopped (the app refuses to sign out during one).
                var trips = MvvmCross.Mvx.IoCProvider.Resolve<PelraRio.Common.Services.Trips.TripService>();
                if (trips.TripRunning)
                    trips.StopTrip(null, false);
                await CloseBadge(); // one the last job earned may be on its way
                await Do("tap LogoutCommand");
            }
            // A dialog a job left open is cancelled, or one that takes no cancel answered with its first button.
            while (App.Dialogs.LastOrDefault() is Dialog dialog && !(dialog is ProgressDialog))
            {
                await App.Execute("answer");
                if (dialog.IsShowing)
                    await Do("answer " + ((AlertDialog)dialog).GetButton((int)DialogButtonType.Positive).Text);
            }
            for (var i = 0; i < 5 && !(App.Current?.ViewModel is InitialLoginViewModel); i++)
            {
                await CloseBadge(0);
                if (!(App.Current?.ViewModel is InitialLoginViewModel))
                    await Do("back");
            }
            Current<InitialLoginViewModel>();
        }
    }
}
