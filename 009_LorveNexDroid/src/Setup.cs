/*
 * Registers the Android implementations of the shared services in the MvvmCross container, along
 * with the view presenter and the navigation service. The app config is built once during setup:
 * the store config, optionally wrapped so that it points at a server address taken from an
 * environment variable. The wrapper defers every other setting to the store config.
 */
using System;
using LorveNex.Droid.Bluetooth;
using LorveNex.Droid.Mapping.GMaps;
using LorveNex.Droid.Plugins;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Presenters;
using PelraRio;
using PelraRio.Common.AppStart;
using PelraRio.Common.AppStart.Config;
using PelraRio.Common.Navigation;
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Location;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.Style;
using Wellaro.Xamarin.Images;
using Wellaro.Xamarin.Images.Droid;

namespace LorveNex.Droid
{
    /// <summary>
    /// The Android setup: registers what only the head provides, before App.Initialize registers the
    /// shared services. The messenger and location watcher plugins are registered by the setup base.
    /// </summary>
    public class Setup : MvxAndroidSetup<App>
    {
        /// <summary>
        /// When set, the app talks to the server at this address instead of the build's own one.
        /// </summary>
        public const string ServerUrlSetting = "LORVENEX_SERVER_URL";

        protected override void InitializePlatformServices(IMvxIoCProvider ioc)
        {
            // The base registrations run first, so the Android ones below are added after them.
            base.InitializePlatformServices(ioc);

            // Registered as a ready instance, so CreateAppConfig runs and reads the environment
            // variable during setup.
            ioc.RegisterSingleton(CreateAppConfig());
            // Lazy singletons are built on first resolve, and that one instance is then shared.
            ioc.LazyConstructAndRegisterSingleton<IDeviceSpecific, DeviceSpecificDroid>();
            ioc.LazyConstructAndRegisterSingleton<IPreferencesProvider, PreferencesProviderDroid>();
            ioc.LazyConstructAndRegisterSingleton<IHttpClientProvider, HttpClientProviderDroid>();
            ioc.LazyConstructAndRegisterSingleton<IFacebook, FacebookAndroid>();
            ioc.LazyConstructAndRegisterSingleton<IIapHelper, IapHelperDroid>();
            ioc.LazyConstructAndRegisterSingleton<IShareService, ShareService>();
            ioc.LazyConstructAndRegisterSingleton<INotificationService, NotificationServiceDroid>();
            ioc.LazyConstructAndRegisterSingleton<IPhoneInformationService, PhoneInformationServiceDroid>();
            ioc.LazyConstructAndRegisterSingleton<IDevicesPlugin, DevicesPluginDroid>();
            ioc.LazyConstructAndRegisterSingleton<IGMapsService, GMapsServiceDroid>();
            ioc.LazyConstructAndRegisterSingleton<IFilterProvider, FilterProviderDroid>();
            ioc.LazyConstructAndRegisterSingleton<ISystemPaletteProvider, SystemPaletteProviderDroid>();
            ioc.LazyConstructAndRegisterSingleton<ILocationPermissionsProvider, LocationPermissionsProviderDroid>();
            // The image commands are registered as types, so each resolve creates a new instance.
            ioc.RegisterType<IResizeImageCommand, AndroidResizeImageCommand>();
            ioc.RegisterType<IAnalyseImageCommand, AndroidAnalyseImageCommand>();
        }

        /// <summary>
        /// The presenter gets the view assemblies, where it looks up the Android views.
        /// </summary>
        protected override IMvxViewPresenter CreateViewPresenter() => new ZaldevanViewPresenter(AndroidViewAssemblies);

        protected override void InitializeNavigationService(IMvxIoCProvider ioc)
            => ioc.LazyConstructAndRegisterSingleton<IMvxNavigationService, ZaldevanNavigationService>();

        /// <summary>
        /// The config of this build (its package is the store one); the server URL setting, when
        /// given, replaces only the server address.
        /// </summary>
        static IAppConfig CreateAppConfig()
        {
            IAppConfig config = new StoreAppConfig();
            // Trim runs before TrimEnd, so "abc/ " becomes "abc"; TrimEnd also removes repeated
            // slashes, as in "abc//". A blank or whitespace-only value keeps the store config.
            var serverUrl = Environment.GetEnvironmentVariable(ServerUrlSetting);
            return string.IsNullOrWhiteSpace(serverUrl) ? config : new ServerUrlAppConfig(config, serverUrl.Trim().TrimEnd('/'));
        }

        /// <summary>
        /// A build's config pointed at another server. Being no store config any more, it gets the
        /// testing settings and the database restore link.
        /// </summary>
        sealed class ServerUrlAppConfig : IAppConfig
        {
            /// <summary>
            /// The wrapped config, which answers every setting except the server address and the
            /// restore link.
            /// </summary>
            readonly IAppConfig _config;

            public ServerUrlAppConfig(IAppConfig config, string serverUrl)
            {
                _config = config;
                ServerUrlApiV1 = serverUrl;
            }

            public string ServerUrlApiV1 { get; }
            public string ProfileBaseUrl => _config.ProfileBaseUrl;
            public string RawGpsBlobStorage => _config.RawGpsBlobStorage;
            public bool ShowCrashButton => _config.ShowCrashButton;
            public bool UseDarkTheme => _config.UseDarkTheme;
            public string AppCenterAppSecretIos => _config.AppCenterAppSecretIos;
            public string AppCenterAppSecretAndroid => _config.AppCenterAppSecretAndroid;
            public TimeSpan PulseInterval => _config.PulseInterval;
            public string AndroidPackageName => _config.AndroidPackageName;
            public string SegmentsKey => _config.SegmentsKey;
            public string EsriLicenseKey => _config.EsriLicenseKey;
            /// <summary>
            /// Always on here, whatever the wrapped config says.
            /// </summary>
            public bool EnableDatabaseRestoreDeepLink => true;
            public bool AllMapsEnabled => _config.AllMapsEnabled;
            public bool ShowMediaDownloadFailures => _config.ShowMediaDownloadFailures;
            public string AppInsightsKeyIos => _config.AppInsightsKeyIos;
            public string AppInsightsKeyAndroid => _config.AppInsightsKeyAndroid;
            public string NotificationHubConnectionString => _config.NotificationHubConnectionString;
            public string NotificationHubName => _config.NotificationHubName;
            public string FeedUrl => _config.FeedUrl;
            public string ShareAppDomain => _config.ShareAppDomain;
            public bool FirebaseSandbox => _config.FirebaseSandbox;
        }
    }
}
