/*
 * Runs the sign-in, sign-up, password-reset, profile and sign-out flows end to end with
 * JobTestBase's helpers. Each test first puts the app in a known state, usually a fresh angler
 * from SignUpNewAngler followed by SignOut. It then passes Do text commands that tap commands, set
 * properties and answer dialogs, and waits for the view model it expects. Finally it checks the
 * app side (LoginManager, the current view model, the dialog text) and, where an account is made,
 * the server's records in Server.Users and Server.Tokens. Where a test needs an unused account it
 * builds the e-mail or provider id from a new Guid, so accounts left by earlier runs or tests
 * never clash.
 */
using System;
using System.Threading.Tasks;
using ApiServer;
using MvvmCross;
using PelraRio;
using PelraRio.Common.Services.Trips;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.Feed;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Login;
using Xunit;

namespace LorveNex.JobTests
{
    public class AccountJobs : JobTestBase
    {
        [Fact]
        public async Task A1_SignInWithEmailAndPassword()
        {
            var email = await SignUpNewAngler("signin");
            // Tab 1 is left selected at sign-out; the end of the test checks that sign-in still
            // opens on the Feed, and that selecting tab 1 afterwards reaches Gear.
            await Do("set BottomNavBar.SelectedTabIndex 1");
            await SignOut();

            await Do("tap LoginCommand", $"set Username {email}", $"set Password {Password}", "tap CommandToLogin");

            await WaitFor<BottomNavBarViewModel>();
            Assert.Equal(email, LoginManager.UserEmail);
            // The token the app holds must be a key in the server's token table, which ties the
            // app's session to the server's records.
            Assert.True(Server.Tokens.ContainsKey(LoginManager.LoginToken));
            // Signed in again, the main screen opens on the Feed, and the tab selected at sign-out opens.
            await WaitFor(() => App.Current?.ViewModel is FeedViewModel, "the Feed");
            await Do("set BottomNavBar.SelectedTabIndex 1");
            await WaitFor(() => App.Current?.ViewModel is GearViewModel, "Gear");
        }

        [Theory]
        [InlineData("GoogleLoginCommand")]
        [InlineData("FacebookLoginCommand")]
        public async Task A2_SignInWithGoogleOrFacebookRegistersANewAngler(string provider)
        {
            await SignOut();
            // The "N" format gives 32 hex digits with no dashes. It serves as the provider id and
            // also forms the e-mail, so the new account can be recognised by either.
            var id = Guid.NewGuid().ToString("N");

            // The provider refuses an empty answer: the login screen stays.
            await Do("tap LoginCommand", $"tap {provider}", "signin");
            Current<LoginViewModel>();
            Assert.False(LoginManager.UserIsLoggedIn);

            // The user confirms an account with the provider: the app registers a new angler with it.
            await Do($"tap {provider}", $"signin {id} {id}@example.com Sam Troll");
            await WaitFor<CompleteUserProfileViewModel>();
            var account = Server.Users[LoginManager.UserId];
            // The id only has to land in one of the three provider id fields, so the same check
            // serves both the Google and the Facebook case.
            Assert.Contains(id, new[] { account.GoogleId, account.FacebookId, account.AppleId });
            // Comparing tuples checks the e-mail and both names in one assert, and a failure shows
            // all three.
            Assert.Equal(($"{id}@example.com", "Sam", "Troll"), (account.User.Email, account.User.FirstName, account.User.LastName));
        }

        [Fact]
        public async Task A3_CreateAnAccount()
        {
            // A registered account whose e-mail the sign-up below reuses, to get the in-use
            // refusal.
            var taken = await SignUpNewAngler("taken");
            await SignOut();
            var email = $"new-{Guid.NewGuid():N}@example.com";

            // An e-mail in use is refused with the server's message; Continue then works for another.
            await Do("tap CommandToRegister", $"set Email {taken}", $"set Password {Password}", $"set ConfirmPassword {Password}", "tap CommandToContinue");
            await WaitFor(() => DialogMessage() != null, "the server's answer");
            Assert.Equal("This e-mail address is already in use.", DialogMessage());
            // Only Email is set again, so the test relies on the passwords typed before staying on
            // the form; the stored-password check at the end depends on them.
            await Do("answer OK", $"set Email {email}", "tap CommandToContinue");

            await WaitFor<CompleteUserProfileViewModel>();
            Assert.Equal(email, LoginManager.UserEmail);
            // The check expects the server's record to hold the password exactly as it was typed.
            Assert.Equal(Password, Server.Users[LoginManager.UserId].Password);
        }

        [Fact]
        public async Task A4_ResetAForgottenPassword()
        {
            var email = await SignUpNewAngler("forgot");
            await SignOut();

            await Do("tap LoginCommand", "tap CommandToResetPassword", $"set Email {email}", "tap SubmitCommand no");

            await WaitFor(() => DialogMessage() != null, "the server's answer");
            // The message reads the same whether or not an account has that e-mail, so this check
            // does not depend on the address being known.
            Assert.Equal("If there is an Anglr account associated with the email, instructions will be emailed.", DialogMessage());
            await Do("answer OK");
            Current<LoginViewModel>();
        }

        [Fact]
        public async Task A5_CompleteTheProfileAfterFirstSignIn()
        {
            await SignOut();
            // The handle is "done" plus the first 8 hex digits of a Guid, 12 characters in all. It
            // also forms the e-mail's local part, so both are new on every run.
            var handle = "done" + Guid.NewGuid().ToString("N").Substring(0, 8);
            await Do("tap CommandToRegister", $"set Email {handle}@example.com", $"set Password {Password}", $"set ConfirmPassword {Password}", "tap CommandToContinue");
            await WaitFor("Firstname");

            await Do("set Firstname Dana", "set Lastname Reel", $"set UserHandle {handle}", "tap SaveCommand");
            await DismissWhatsNew();

            await WaitFor<BottomNavBarViewModel>();
            var user = Server.Users[LoginManager.UserId].User;
            Assert.Equal(("Dana", "Reel", handle), (user.FirstName, user.LastName, user.UserHandle));
            // Once the profile is saved, the app must not ask for the profile page again.
            Assert.False(LoginManager.ProfilePageNeedsToShow);
        }

        [Fact]
        public async Task A6_SignOutIsRefusedWhileATripRuns()
        {
            await SignUpNewAngler("signout");
            // A trip is started and saved from tab 2, so that TripService reports a running trip
            // when sign-out is tried.
            await Do("location 35.05 -85.31", "set BottomNavBar.SelectedTabIndex 2", "tap StartStopTripCommand", "set TripName Evening",
                "tap SelectBodyOfWaterCommand", "screen", "tap 1.SelectedCommand", "tap SaveTripCommand");
            Assert.True(Mvx.IoCProvider.Resolve<TripService>().TripRunning);
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");

            // TapRow returns the text shown after the tap, and the refusal message must appear in
            // it.
            var shown = await TapRow("Sign Out");

            Assert.Contains("You must end your current trip before you log out.", shown);
            Assert.True(LoginManager.UserIsLoggedIn);

            // The trip is ended, with yes confirming, so that the second sign-out attempt can go
            // through.
            await Do("set BottomNavBar.SelectedTabIndex 2", "tap StartStopTripCommand", "answer yes");
            await CloseBadge(); // the first trip's badge
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");
            await TapRow("Sign Out");

            // A completed sign-out leads to the initial login screen, not to the e-mail login
            // screen.
            Current<InitialLoginViewModel>();
            Assert.False(LoginManager.UserIsLoggedIn);
        }

        [Fact]
        public async Task A_EmptyEmailOrPasswordIsRefused()
        {
            await SignOut();
            // These checks follow the taps with no WaitFor. The test therefore expects each
            // message to show as soon as CommandToLogin runs, and no server answer is awaited.
            await Do("tap LoginCommand", "tap CommandToLogin");
            Assert.Equal("Email is required.", DialogMessage());
            await Do("answer OK", "set Username someone@example.com", "tap CommandToLogin");
            Assert.Equal("Password is required.", DialogMessage());
            await Do("answer OK");
            Assert.False(LoginManager.UserIsLoggedIn);
            Current<LoginViewModel>();
        }
    }
}
