using System.Linq;
using System.Threading.Tasks;
using ApiServer;
using PelraRio;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Settings;
using Xunit;

namespace LorveNex.JobTests
{
    public class ProfileJobs : JobTestBase
    {
        [Fact]
        public async Task K1_MyProfile()
        {
            await SignUpNewAngler("mine");

            await Do("set BottomNavBar.SelectedTabIndex 4");

            var header = Current<LocalUserProfileViewModel>().UserProfileHeaderViewModel;
            var user = Server.Users[LoginManager.UserId].User;
            // The header shows the first name given at sign-up followed by "Angler", and the
            // server's handle with an "@" in front.
            Assert.Equal(("mine Angler", "@" + user.UserHandle), (header.Name, header.Handle));
        }

        [Fact]
        public async Task K2_EditProfileThenDeleteTheAccount()
        {
            await SignUpNewAngler("edit");
            // The id is kept before deleting, because LoginManager no longer has a signed-in user
            // after the deletion.
            var id = LoginManager.UserId;
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");
            await TapRow("Edit Profile");

            await Do("set Firstname Marla", "tap SaveCommand");

            // Saving updates both the server's user record and the name LoginManager keeps
            // locally.
            Assert.Equal("Marla", Server.Users[id].User.FirstName);
            Assert.Equal("Marla", LoginManager.UserFirstName);
            // Saving goes back to the settings screen. The result is unused, so the call stands
            // only as the check of which screen is on top.
            Current<SettingsViewModel>();

            await TapRow("Edit Profile");
            await Do("tap DeleteAccountCommand");
            Assert.Equal("Are you sure you want to delete your ZALDEVAN account?", DialogMessage());
            await Do("answer Yes");

            // Confirming removes the user from the server, signs the app out and returns to the
            // initial login screen.
            Assert.False(Server.Users.ContainsKey(id));
            Assert.False(LoginManager.UserIsLoggedIn);
            Current<InitialLoginViewModel>();
        }

        [Fact]
        public async Task K3_ChangePassword()
        {
            await SignUpNewAngler("passwd");
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");
            await TapRow("Edit Profile");

            // The whole change-password form runs as one Do sequence. Do returns what was shown,
            // which the asserts then search.
            var shown = await Do("tap ChangePasswordCommand", $"set CurrentPassword {Password}", "set NewPassword New-pass-22",
                "set ConfirmNewPassword New-pass-22", "tap UpdatePasswordCommand");

            Assert.Contains("Password Updated", shown);
            // The server's record must now hold the new password, so the change really reached the
            // backend.
            Assert.Equal("New-pass-22", Server.Users[LoginManager.UserId].Password);
        }

        [Fact]
        public async Task K4_Settings()
        {
            // SignUpNewAngler returns the email it registered, which the settings screen must
            // show.
            var email = await SignUpNewAngler("settings");
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");

            Assert.Equal(email, Current<SettingsViewModel>().UserEmail);
            var shown = await TapRow("Manage Google Play Subscription");
            // The subscription row opens the store's subscriptions page, which is checked through
            // the address the app showed.
            Assert.Contains("https://play.google.com/store/account/subscriptions", shown);
        }

        [Fact]
        public async Task K5_SupportUploadsTheLocalDatabase()
        {
            await SignUpNewAngler("support");
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");
            await TapRow("Support");

            // The support rows are bound to their own commands.
            await Do("tap UploadLocalDatabaseCommand", "answer Upload");

            Assert.Equal("Your local data file has been uploaded.", DialogMessage());
            var id = LoginManager.UserId;
            // The uploaded database is stored under the angler's id, with a name starting with the
            // id followed by "_local_db_".
            Assert.Contains(Server.Files.Keys, k => k.Owner == id && k.Name.StartsWith(id + "_local_db_"));

            // The button library's log goes up as well (empty: no button has logged anything).
            await Do("answer OK", "tap UploadDeviceLogsCommand", "answer Upload");
            Assert.Equal("Device logs uploaded successfully.", DialogMessage());
            Assert.Contains(Server.Files.Keys, k => k.Owner == id && k.Name.StartsWith(id + "_device_logs_"));
        }
    }
}
