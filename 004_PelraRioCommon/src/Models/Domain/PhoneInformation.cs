/*
 * Carries the device and app details as plain settable strings, such as brand, platform, OS
 * version and carrier.
 */
namespace PelraRio.Common.Models.Domain
{
    public class PhoneInformation
    {
        public string Brand { get; set; }
        public string Platform { get; set; }
        public string OSVersion { get; set; }
        public string Carrier { get; set; }
        public string AppVersion { get; set; }
        public string DeviceModel { get; set; }
    }
}
