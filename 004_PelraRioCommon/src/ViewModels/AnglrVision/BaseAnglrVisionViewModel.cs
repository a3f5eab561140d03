/*
 * Reads and writes the last trip-generation date in local settings under the key
 * "AnglrVision.LastTripGeneration". A failed lookup, a null value or unparsable text all give
 * DateTimeOffset.MinValue. That is the same no-earlier-scan value AnglrVisionViewModel uses.
 */
using System;
using System.Globalization;
using PelraRio.Common.Services.Data;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public abstract class BaseAnglrVisionViewModel : ViewModelBase
    {
        /// <summary>
        /// The struct only groups constants; the prefix keeps these setting keys apart from others.
        /// </summary>
        private struct SettingsKeys
        {
            private const string Prefix = "AnglrVision.";
            public const string LastTripGeneration = Prefix + "LastTripGeneration";
        }

        protected DateTimeOffset GetLastVisionTripDate()
        {
            var settingResult = LocalDataService.GetSetting(SettingsKeys.LastTripGeneration);

            if (settingResult.Success &&
                settingResult.Payload != null &&
                DateTimeOffset.TryParse(
                    settingResult.Payload,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out var lastScanDate))
                return lastScanDate;

            // Nothing found yet...
            return DateTimeOffset.MinValue;
        }

        /// <summary>
        /// The date is stored in UTC with invariant formatting, so GetLastVisionTripDate's
        /// invariant parse can read it back whatever the device culture is.
        /// </summary>
        protected ServiceResult StoreLastVisionTripDate(DateTimeOffset dateTime) =>
            LocalDataService.SaveSetting(
                SettingsKeys.LastTripGeneration, 
                dateTime.ToUniversalTime().ToString(CultureInfo.InvariantCulture));
    }
}
