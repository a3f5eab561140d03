/*
 * Holds application-wide configuration values as settable properties on one shared object reached
 * through Instance. The object starts empty, so each property stays null, false or zero until
 * something assigns it, and the class reads no configuration source itself.
 */
namespace JalvoTro.Shared
{
    public class AppSettings
    {
        private static AppSettings _instance;
        
        public static AppSettings Instance
        {
            get
            {
                // The object is created on the first read of Instance, and later reads return that
                // same object, so a value set through it is seen by every reader.
                if (_instance == null)
                {
                    _instance = new AppSettings();
                }
                return _instance;
            }
        }
        public string JWTSecretKey { get; set; }
        /// <summary>
        /// Kept as text, so a caller must parse the minute count before using it as a number.
        /// </summary>
        public string JWTExpirationWindowInMinutes { get; set; }
        public string JWTAudience { get; set; }
        public string JWTIssuer { get; set; }
        public string GoogleApi { get; set; }
        public string GoogleApiKey { get; set; }
        public string GoogleMapKey { get; set; }
        public string WebRoot { get; set; }
        public string LogoFileSpec { get; set; }
        public string OverlayFileSpec { get; set; }
        public string UserIconFileSpec { get; set; }
        public string SegmentsClientKey { get; set; }
        public string AppInsightsKey { get; set; }
        public bool AppInsightsDevMode { get; set; }
        public string UseSwagger { get; set; }
        public string AzureDownloadUrlBase { get; set; }
        public string appleSandboxAppStorePurchaseEndpoint { get; set; }
        public string appleProdAppStorePurchaseEndpoint { get; set; }
        public string appleAppStorePurchaseSecret { get; set; }
        public string StripeApiKey { get; set; }
        public string googleSecretFile { get; set; }
        public string googleSecretPassword { get; set; }
        public string googleEmail { get; set; }
        public string androidPackageName { get; set; }
        public string sendHeartbeatToSegment { get; set; }
        /// <summary>
        /// An int, so it reads 0 until assigned.
        /// </summary>
        public int TackleCacheLifetimeInSeconds { get; set; }
        public bool UseHttpsRedirection { get; set; }
        public string ShareDomain { get; set; }
    }
}
