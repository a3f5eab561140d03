/*
 * Exposes the Esri license key and per-platform Application Insights keys as fixed strings.
 */
namespace PelraRio.Common.AppStart.Config
{
    public class CommonConfig
    {
        public string EsriLicenseKey => "YOUR_ESRI_LICENSE_KEY";
        public string AppInsightsKeyIos => "YOUR_APP_INSIGHTS_KEY_IOS";
        public string AppInsightsKeyAndroid => "YOUR_APP_INSIGHTS_KEY_ANDROID";
    }
}
