using System;
using System.Linq;
using System.Threading.Tasks;
using ApiServer;
using LorveNex.Droid;
using LorveNex.Example;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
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
                shown = await App.Execute(line);
                Assert.DoesNotContain("error: ", shown);
            }
            return shown;
        }

        /// <summary>The view model of the newest screen, as the given type.</summary>
        protected T Current<T>() where T : class
            => App.Visible.Select(v => v.ViewModel).OfType<T>().FirstOrDefault()
               ?? throw new Xunit.Sdk.XunitException($"{typeof(T).Name} is not on screen; screen is {App.Screen()}");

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
            await Do("tap CommandToRegister", $"set Email {email}", $"set Password {Password}", $"set ConfirmPassword {Password}",
                "tap CommandToContinue", $"set Firstname {name}", "set Lastname Angler", $"set UserHandle {name}{tag}", "tap SaveCommand");
            if (App.Current?.ViewModel is EmbeddedWebViewViewModel)
                await Do("back");
            Current<BottomNavBarViewModel>();
            return email;
        }

        /// <summary>Signs out as the app does (the Sign Out command), back to the first screen.</summary>
        protected async Task SignOut()
        {
            if (App != null && PelraRio.LoginManager.UserIsLoggedIn)
                await Do("tap LogoutCommand");
            Current<InitialLoginViewModel>();
        }
    }
}
