/*
 * Read-only app settings: service and feed endpoints, per-platform keys for crash reporting and
 * telemetry, notification hub connection details, map and analytics keys, and switches for debug
 * features, theming and map availability.
 */
using System;

namespace PelraRio.Common.AppStart.Config
{
    public interface IAppConfig
    {
        string ServerUrlApiV1 { get; }
        string ProfileBaseUrl { get; }
        string RawGpsBlobStorage { get; }
        bool ShowCrashButton { get; }
        bool UseDarkTheme { get; }
        string AppCenterAppSecretIos { get; }
        string AppCenterAppSecretAndroid { get; }
        TimeSpan PulseInterval { get; }
        string AndroidPackageName { get; }
        string SegmentsKey { get; }
        string EsriLicenseKey { get; }
        bool EnableDatabaseRestoreDeepLink { get; }
        bool AllMapsEnabled { get; }
        bool ShowMediaDownloadFailures { get; }
        string AppInsightsKeyIos { get; }
        string AppInsightsKeyAndroid { get; }
        string NotificationHubConnectionString { get; }
        string NotificationHubName { get; }
        string FeedUrl { get; }
        string ShareAppDomain { get; }
        bool FirebaseSandbox { get; }
    }
}
