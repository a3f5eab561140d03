/*
 * Collects the phone's brand, OS version, carrier, app version and model into one PhoneInformation
 * object.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Telephony;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.ServiceDefinition.Devices;

namespace LorveNex.Droid.Plugins
{
    public class PhoneInformationServiceDroid : IPhoneInformationService
    {
        public PhoneInformation GetPhoneInformation()
        {
            var context = Application.Context;
            // If the telephony service is unavailable, Carrier is null instead of throwing.
            return new PhoneInformation
            {
                Brand = Build.Brand,
                Platform = "Android",
                OSVersion = Build.VERSION.Release,
                Carrier = ((TelephonyManager)context.GetSystemService(Context.TelephonyService))?.NetworkOperatorName,
                AppVersion = context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName,
                DeviceModel = GetDeviceModel(),
            };
        }

        public string GetDeviceModel() => Build.Model;
    }
}
