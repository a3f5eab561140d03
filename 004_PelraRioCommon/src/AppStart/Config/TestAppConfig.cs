/*
 * Defines the test build's IAppConfig values over CommonConfig. It uses its own API, profile and
 * share domains. It shares FeedUrl with the dev-test profile, and it shares the notification hub
 * name and connection string with every profile shown.
 */
using System;

namespace PelraRio.Common.AppStart.Config
{
    public class TestAppConfig : CommonConfig, IAppConfig
    {
        public string ServerUrlApiV1 => "https://apitest.fishlog.example";

        public string ProfileBaseUrl => "https://webtest.fishlog.example";

        /// <summary>
        /// This get-only auto-property is fixed when the instance is built. Its two minutes equals
        /// the shadow profile's 120 seconds.
        /// </summary>
        public TimeSpan PulseInterval { get; } = TimeSpan.FromMinutes(2);

        public string RawGpsBlobStorage => "DefaultEndpointsProtocol=https;AccountName=<storage-account-name>;AccountKey=<storage-account-key>;EndpointSuffix=core.windows.net";

        public bool ShowCrashButton => true;

        public bool UseDarkTheme => false;

        public string AppCenterAppSecretIos => "<app-center-secret-ios-test>";

        public string AppCenterAppSecretAndroid => "<app-center-secret-android-test>";

        public string AndroidPackageName => "com.fishlog.app_test";

        public string SegmentsKey => "<segment-write-key-test>";

        public bool EnableDatabaseRestoreDeepLink => true;

        public bool AllMapsEnabled => false;

        public bool ShowMediaDownloadFailures => true;

        public string NotificationHubName => "fishlog-devtest-hub";

        public string NotificationHubConnectionString => "Endpoint=sb://devtest-ns.fishlog.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<shared-access-key>";

        /// <summary>
        /// This FeedUrl value is the same as the dev-test profile's, while the shadow and store
        /// profiles share a different one.
        /// </summary>
        public string FeedUrl => "https://fishlog.example/content-feed-draft/";

        public string ShareAppDomain => "test-app.fishlog.example";

        public bool FirebaseSandbox => true;
    }
}
