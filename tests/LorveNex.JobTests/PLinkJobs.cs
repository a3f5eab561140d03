using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Common.ViewModels.Logbook;
using PelraRio.Common.ViewModels.Profile;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>P. Links: a shared link or a push notification's link opens its screen.</summary>
    public class LinkJobs : TripJobTestBase
    {
        [Fact]
        public async Task P1_OpenASharedChallengeLinkOrANotificationsLink()
        {
            await SignUpNewAngler("linked");
            var share = Mvx.IoCProvider.Resolve<IAppConfig>().ShareAppDomain;
            // The challenges reach the phone with the first sync.
            await Eventually(() => Mvx.IoCProvider.Resolve<ChallengeDataService>().GetChallengeDetails(1).Payload);

            // The link a friend shares for "Spring Bass Run" names a host DeepLinkingActivity's intent filter doesn't take:
            // the browser opens it. One to a host the filter takes opens its details.
            Assert.Contains("the browser opens", await Do($"link http://{share}/challenge/1"));
            await Do("link https://links-site.example/challenge/1");
            Assert.Equal("Spring Bass Run", (await Eventually(() => App.Current?.ViewModel as MyChallengeDetailsViewModel))?.Name);

            // A challenge the phone doesn't know opens the logbook; a link with no route opens in the web view.
            await Do("back", "link https://links-site.example/challenge/999");
            Assert.NotNull(await Eventually(() => App.Current?.ViewModel as LogbookViewModel));
            await Do("back", "link https://links-site.example/no/such/page");
            Assert.NotNull(await Eventually(() => App.Current?.ViewModel as EmbeddedWebViewViewModel));

            // A push message with a link: its notification, tapped, opens the link's screen.
            await Do("back", "push https://links-site.example/view?viewName=myprofile New follower | See your profile", "notification");
            Assert.NotNull(await Eventually(() => App.Current?.ViewModel as LocalUserProfileViewModel));
            // Each link brought the one main screen to the front: none started a second one.
            Assert.Single(App.Presenter.ShownViews, v => v.ViewModel is MainViewModel);
        }
    }
}
