/*
 * Holds the store build's settings as literal IAppConfig values, with shared members taken from
 * CommonConfig. It is the only profile here that sets ShowCrashButton,
 * EnableDatabaseRestoreDeepLink, ShowMediaDownloadFailures and FirebaseSandbox to false. It also
 * has the longest pulse interval.
 */
using System;

namespace PelraRio.Common.AppStart.Config
{
    public class StoreAppConfig : CommonConfig, IAppConfig
    {
        public string ServerUrlApiV1 => "https://api.fishlog.example";

        public string ProfileBaseUrl => "https://my.fishlog.example";

        /// <summary>
        /// Five minutes is 300 seconds. In that span the dev-test profile, at thirty seconds,
        /// pulses ten times.
        /// </summary>
        public TimeSpan PulseInterval { get; } = TimeSpan.FromMinutes(5);

        public string RawGpsBlobStorage => "DefaultEndpointsProtocol=https;AccountName=<storage-account-name>;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";

        public bool ShowCrashButton => false;

        public bool UseDarkTheme => false;

        public string AppCenterAppSecretIos => "<app-center-secret-ios-store>";

        public string AppCenterAppSecretAndroid => "<app-center-secret-android-store>";

        /// <summary>
        /// This is the base package name. The dev-test, shadow and test profiles each append a
        /// suffix to it, which keeps their package names distinct from this one.
        /// </summary>
        public string AndroidPackageName => "com.fishlog.app";

        public string SegmentsKey => "<segment-write-key-store>";

        public bool EnableDatabaseRestoreDeepLink => false;

        public bool AllMapsEnabled => false;

        public bool ShowMediaDownloadFailures => false;

        public string NotificationHubName => "fishlog-devtest-hub";

        public string NotificationHubConnectionString => "Endpoint=sb://devtest-ns.fishlog.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";

        public string FeedUrl => "https://fishlog.example/content-feed-v2/";

        public string ShareAppDomain => "app.fishlog.example";

        public bool FirebaseSandbox => false;
    }
}
