/*
 * Supplies the dev-test build's settings through IAppConfig, with shared members coming from
 * CommonConfig. Every value is a compile-time literal, so changing an endpoint, key or flag for
 * this build means editing this class. Among the profiles here it has the shortest pulse interval,
 * and it turns on ShowCrashButton, EnableDatabaseRestoreDeepLink and ShowMediaDownloadFailures.
 */
using System;

namespace PelraRio.Common.AppStart.Config
{
    public class DevTestAppConfig : CommonConfig, IAppConfig
    {
        public string ServerUrlApiV1 => "https://devtestapi.fishlog.example";

        public string ProfileBaseUrl => "https://webdev.fishlog.example";

        /// <summary>
        /// Unlike the expression-bodied members, this get-only auto-property is set once when the
        /// instance is built. At thirty seconds it pulses ten times for each pulse of the
        /// five-minute store profile.
        /// </summary>
        public TimeSpan PulseInterval { get; } = TimeSpan.FromSeconds(30);

        public string RawGpsBlobStorage => "DefaultEndpointsProtocol=https;AccountName=<storage-account-name>;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";

        public bool ShowCrashButton => true;

        public bool UseDarkTheme => false;

        public string AppCenterAppSecretIos => "<app-center-secret-ios-devtest>";

        public string AppCenterAppSecretAndroid => "<app-center-secret-android-devtest>";

        public string AndroidPackageName => "com.fishlog.app_dev";

        public string SegmentsKey => "<segment-write-key-devtest>";

        public bool EnableDatabaseRestoreDeepLink => true;

        public bool AllMapsEnabled => false;

        public bool ShowMediaDownloadFailures => true;

        public string NotificationHubName => "fishlog-devtest-hub";

        public string NotificationHubConnectionString => "Endpoint=sb://devtest-ns.fishlog.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";

        public string FeedUrl => "https://fishlog.example/content-feed-draft/";

        public string ShareAppDomain => "dev-app.fishlog.example";

        public bool FirebaseSandbox => true;
    }
}
