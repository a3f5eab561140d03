using System.Threading.Tasks;
using PelraRio;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.Login;
using Xunit;

namespace LorveNex.JobTests
{
    public class AccountJobs : JobTestBase
    {
        [Fact]
        public async Task Probe()
        {
            var log = new System.Text.StringBuilder();
            async Task R(string c) { log.AppendLine("> " + c); log.Append(await App.Execute(c)); }
            try {
            await SignUpNewAngler("probe");
            foreach (var c in System.IO.File.ReadAllLines("/tmp/ado/cmds.txt"))
                await R(c);
            } finally { System.IO.File.WriteAllText("/tmp/ado/out.txt", log.ToString()); }
        }

        [Fact]
        public async Task A1_SignInWithEmailAndPassword()
        {
            var email = await SignUpNewAngler("signin");
            await SignOut();
            Assert.False(LoginManager.UserIsLoggedIn);

            await Do("tap LoginCommand", $"set Username {email}", $"set Password {Password}", "tap CommandToLogin");

            Current<BottomNavBarViewModel>();
            Assert.Equal(email, LoginManager.UserEmail);
            Assert.False(string.IsNullOrWhiteSpace(LoginManager.LoginToken));
        }

        [Fact]
        public async Task A_EmptyEmailOrPasswordIsRefused()
        {
            await SignOut();
            var shown = await Do("tap LoginCommand", "tap CommandToLogin");
            Assert.Contains("Email is required.", shown);
            shown = await Do("answer OK", "set Username someone@example.com", "tap CommandToLogin");
            Assert.Contains("Password is required.", shown);
            await Do("answer OK");
            Assert.False(LoginManager.UserIsLoggedIn);
            Current<LoginViewModel>();
        }
    }
}
