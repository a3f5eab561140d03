/*
 * Checks which deep-link URLs the app's navigation service accepts under each app config. The
 * static constructor loads the routes from the app assembly once, before any case runs. Each case
 * builds a new IoC provider holding a messenger and the config, builds the navigation service on
 * it, and asks CanNavigate about three URLs.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using PelraRio.Common.AppStart;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Navigation;
using Xunit;

namespace LorveNex.Tests.Common
{
    /// <summary>The app's deep-link routes, as the setup loads them from the app's assembly, read by its navigation service.</summary>
    public class DeepLinkRouteTests
    {
        static DeepLinkRouteTests() => MvxNavigationService.LoadRoutes(new[] { typeof(App).Assembly });

        [Theory]
        [InlineData(typeof(StoreAppConfig), false)]
        [InlineData(typeof(TestAppConfig), true)]
        [InlineData(typeof(DevTestAppConfig), true)]
        [InlineData(typeof(ProdShadowAppConfig), true)]
        public async Task TheSharedChallengeLinkOpensInTheApp_TheRestoreLinkOnlyWhereTheConfigEnablesIt(Type configType, bool restoreFollowed)
        {
            // Each config type is built through its parameterless constructor.
            var config = (IAppConfig)Activator.CreateInstance(configType);
            var ioc = new MvxIoCProvider();
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton(config);
            // Only the IoC provider is supplied; the first two arguments are null.
            var navigation = new ZaldevanNavigationService(null, null, ioc);

            // The challenge link is built on the config's own share domain, so it holds under
            // every config.
            Assert.True(await navigation.CanNavigate($"http://{config.ShareAppDomain}/challenge/12"));
            // Per the InlineData, only the store config rejects the restore link.
            Assert.Equal(restoreFollowed, await navigation.CanNavigate("https://links-site.example/restoredatabase?id=backup.db3"));
            // A Live link with a TripId is not routable under any config.
            Assert.False(await navigation.CanNavigate($"http://{config.ShareAppDomain}/Live?TripId=abc"));
        }
    }
}
