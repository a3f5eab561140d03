/*
 * Builds Xamarin.Forms pages against real view models in the Forms host and reads what they
 * display. Tests in the Forms collection never run in parallel, because Application.Current and
 * its resources are process-wide. A test gets a view model from FormsHost and sets properties on
 * it. It then builds the page with that view model as binding context and checks the visible texts
 * or walks the visual tree. One test reflects over every page type in the Forms assembly to check
 * that each accepts its view model.
 */
using System;
using System.Linq;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models.Feed;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Common.ViewModels.BottomNavBar;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Discussion;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.Filters;
using PelraRio.Common.ViewModels.Friends;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Login;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Friends;
using FriendItemViewModel = PelraRio.Common.ViewModels.Profile.Friends.FriendItemViewModel;
using PelraRio.Common.ViewModels.Purchasing;
using PelraRio.Common.ViewModels.Settings;
using PelraRio.Forms.Views.BottomNavBar;
using PelraRio.Forms.Views.Feed.Discussion;
using PelraRio.Forms.Views.Filters;
using PelraRio.Forms.Views.Friends;
using PelraRio.Forms.Views.Logbook;
using PelraRio.Forms.Views.Login;
using PelraRio.Forms.Views.Profile;
using PelraRio.Forms.Views.Purchasing;
using PelraRio.Forms.Views.Trip;
using Xamarin.Forms;
using Xunit;

namespace LorveNex.Tests.Forms
{
    /// <summary>
    /// DisableParallelization keeps these tests off other collections' threads while they share the
    /// Forms host.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class FormsCollection
    {
        public const string Name = "Forms";
    }

    /// <summary>
    /// Each page is built as the Android head builds it (page, then its view model as binding
    /// context) with its real view model, and shows what the view model holds.
    /// </summary>
    [Collection(FormsCollection.Name)]
    public class FormsPagesTests
    {
        /// <summary>
        /// Runs before every test, so each test finds the host started.
        /// </summary>
        public FormsPagesTests() => FormsHost.Start();

        static T Vm<T>() where T : class => FormsHost.ViewModel<T>();

        /// <summary>
        /// Builds the page bound to the view model and returns every text found in its tree.
        /// </summary>
        static string[] Shown<TPage>(object viewModel) where TPage : Page, new() => FormsHost.Texts(FormsHost.Page<TPage>(viewModel)).ToArray();

        [Fact]
        public void AppLoadsTheThemeAndTheStylesForTheScreenSize()
        {
            var resources = Application.Current.Resources;
            // This key shows that the theme dictionary was merged into the app resources.
            Assert.True(resources.TryGetValue("RequiredFieldIndicator", out _));
            // The device stand-in's screen (1080 px at density 2.75) is a midsize Android screen.
            Assert.True(resources.TryGetValue("PrimaryButton", out var primary));
            // The midsize styles set the primary button's font size to 15.
            Assert.Equal(15d, ((Style)primary).Setters.Single(s => s.Property == Button.FontSizeProperty).Value);
        }

        [Fact]
        public void AccountPagesShowTheirFieldsAndTheRulesTheyBreak()
        {
            var login = Vm<LoginViewModel>();
            login.Username = "angler@example.com";
            Assert.Contains("angler@example.com", Shown<LoginPage>(login));

            var forgot = Vm<ForgotPasswordViewModel>();
            forgot.Email = "angler@example.com";
            Assert.Contains("angler@example.com", Shown<ForgotPasswordPage>(forgot));

            var change = Vm<ChangePasswordViewModel>();
            // The page is built before NewPassword is set, so the validation label must update
            // through binding.
            var changePage = FormsHost.Page<ChangePasswordPage>(change);
            change.NewPassword = "abc";
            // Only visible labels count, so a rule message that is present but hidden does not
            // pass.
            var texts = FormsHost.Tree(changePage).OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text).ToArray();
            // "abc" is 3 characters, below the 6 the rule asks for.
            Assert.Contains("Password must be at least 6 characters", texts);

            var edit = Vm<EditUserProfileViewModel>();
            edit.Firstname = "Rio";
            Assert.Contains("Rio", Shown<EditUserProfilePage>(edit));
        }

        [Fact]
        public void TripPagesShowTheTripAndItsChoices()
        {
            var start = Vm<StartTripViewModel>();
            start.TripName = "Morning on the lake";
            Assert.Contains("Morning on the lake", Shown<StartTripPage>(start));

            var water = Vm<SelectBodyOfWaterViewModel>();
            Assert.Contains(water.Title, Shown<BodyOfWaterSelectionPage>(water));
        }

        [Fact]
        public void LogbookPagesShowTheTripsAndFilters()
        {
            var logbook = Vm<LogbookViewModel>();
            // The item's name is the text the logbook page must show.
            logbook.TripTabViewModel.TripItemViewModels.Add(new TripItemViewModel(logbook.TripTabViewModel, 1, TripMode.Paddle, DateTimeOffset.Now, null, "Evening paddle"));
            Assert.Contains("Evening paddle", Shown<LogbookPage>(logbook));

            var filters = Vm<FiltersViewModel>();
            Assert.Contains(filters.ApplyFilterButtonTitle, Shown<FiltersPage>(filters));
        }

        [Fact]
        public void SocialPagesShowTheAnglersAndComments()
        {
            var friends = Vm<FriendsViewModel>();
            var profile = new ProfileModel { UserId = Guid.NewGuid(), Handle = "pike_hunter", Statistics = new ProfileSummaryStats() };
            friends.Friends = new[] { new FriendItemViewModel(profile, true, false, false) };
            // The handle is shown with an "@" prefix.
            Assert.Contains("@pike_hunter", Shown<FriendsPage>(friends));

            var find = Vm<FindFriendViewModel>();
            Assert.Contains(find.ZaldevanExperts.Title, Shown<FindFriendsPage>(find));

            var discussion = Vm<DiscussionViewModel>();
            var comment = new CommentModel { Text = "Nice pike!", User = new ProfileModel { FirstName = "Rio" } };
            discussion.ListOfComments.Add(new CommentsViewModel(comment, new ProfileImageViewModel(Guid.NewGuid(), null, false, ProfileImageType.ShowMinimal, false)));
            Assert.Contains("Nice pike!", Shown<DiscussionPage>(discussion));
        }

        [Fact]
        public void SettingsAndPurchasePagesShowTheirRows()
        {
            var settings = Vm<SettingsViewModel>();
            // Prepare fills ItemViewModels; the first row's title is expected on the page.
            settings.Prepare();
            Assert.Contains(settings.ItemViewModels.First().Title, Shown<SettingsPage>(settings));

            var upsell = Vm<UpsellWebViewViewModel>();
            Assert.Contains(upsell.Title, Shown<UpsellPage>(upsell));
        }

        [Fact]
        public void EveryPageBuildsWithItsViewModel()
        {
            // Only types whose direct base is ContentPageBase<T> are found, and T is the view
            // model type.
            var pages = typeof(PelraRio.Forms.App).Assembly.GetTypes()
                .Where(t => t.BaseType is Type b && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(PelraRio.Forms.Views.ContentPageBase<>));
            foreach (var pageType in pages)
            {
                var vmType = pageType.BaseType.GetGenericArguments()[0];
                // The profile page serves the local and the other user's profile; the head gives it the local one's here.
                var vm = MvvmCross.Mvx.IoCProvider.IoCConstruct(vmType.IsAbstract ? typeof(LocalUserProfileViewModel) : vmType);
                var page = (Page)Activator.CreateInstance(pageType);
                page.BindingContext = vm;
                // The cast throws InvalidCastException if a found page is not an
                // EmbeddedContentPage. Assert.Same requires that the page expose the very instance
                // given as BindingContext.
                Assert.Same(vm, ((PelraRio.Forms.Views.EmbeddedContentPage)page).ViewModel);
            }
        }

        [Fact]
        public void BottomBarShowsTheTabBadges()
        {
            var bar = Vm<BottomNavBarViewModel>();
            var page = FormsHost.Page<BottomNavBarPage>(bar);
            // The badge text is set after the page is built, so it reaches the BadgeView only
            // through binding.
            bar.BottomItems[0].BadgeText = "3";
            Assert.Contains("3", FormsHost.Tree(page).OfType<Sharpnado.Tabs.BadgeView>().Select(b => b.Text));
        }
    }
}
