/*
 * Provides the shadow build's settings as literal IAppConfig values on top of CommonConfig. It
 * mixes the other profiles' choices: ServerUrlApiV1 and FirebaseSandbox match the dev-test
 * profile, while FeedUrl matches the store profile. Each expression-bodied property returns the
 * same string or flag on every read.
 */
using System;

namespace PelraRio.Common.AppStart.Config
{
    public class ProdShadowAppConfig : CommonConfig, IAppConfig
    {
        public string ServerUrlApiV1 => "https://devtestapi.fishlog.example";

        public string ProfileBaseUrl => "https://webdev-test.fishlog.example";

        /// <summary>
        /// Two minutes, the same as the test profile. That is 120 seconds, four times the dev-test
        /// interval and under half the store interval.
        /// </summary>
        public TimeSpan PulseInterval { get; } = TimeSpan.FromMinutes(2);

        public string RawGpsBlobStorage => "DefaultEndpointsProtocol=https;AccountName=<storage-account-name>;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";

        public bool ShowCrashButton => true;

        public bool UseDarkTheme => false;

        public string AppCenterAppSecretIos => "<app-center-secret-ios-shadow>";

        public string AppCenterAppSecretAndroid => "<app-center-secret-android-shadow>";

        /// <summary>
        /// This value differs from every other profile's package name. Because Android identifies
        /// an app by its package name, this build can be installed beside the others on one device.
        /// </summary>
        public string AndroidPackageName => "com.fishlog.app.shadow";

        public string SegmentsKey => "<segment-write-key-test>";

        public bool EnableDatabaseRestoreDeepLink => true;

        public bool AllMapsEnabled => false;

        public bool ShowMediaDownloadFailures => true;

        public string NotificationHubName => "fishlog-devtest-hub";

        public string NotificationHubConnectionString => "Endpoint=sb://devtest-ns.fishlog.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";

        public string FeedUrl => "https://fishlog.example/content-feed-v2/";

        public string ShareAppDomain => "dev-app.fishlog.example";

        public bool FirebaseSandbox => true;
    }
}
