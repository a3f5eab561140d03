/*
 * Holds the latest water data for a chosen gage and exposes its name, flow, height and
 * temperature, each null until data is loaded. The gage number and name are saved in preferences
 * under per-user keys: SetGage saves a new choice, ClearGage wipes it, and UpdateWaterData fetches
 * data for the saved number through the ApiService it is given. Each clear, and each fetch that
 * reaches the API, raises WaterDataUpdated so listeners can read the properties again.
 */
using PelraRio.Common.Providers;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.Services.Api;
using PelraRio.Domain;
using JalvoTro.Web.Api.Models.Water;
using MvvmCross;
using Plugin.Connectivity;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.WaterData
{
    internal class UsgsGageService : IUsgsGageService
    {
        private UsgsWaterDataModel _currentWaterData;
        /// <summary>
        /// Static, so a key set through the key properties applies to every instance.
        /// </summary>
        private static string _currentWaterSiteKey;
        private static string _currentWaterSiteName;

        public bool HasWaterData => _currentWaterData != null;
        private bool HasNoNetworkConnectivity() => !CrossConnectivity.Current.IsConnected;
        public string CurrentGageName
        {
            get
            {
                // Read from the loaded data, not from the saved name, so this is null until
                // UpdateWaterData succeeds.
                return _currentWaterData?.CurrentGageName();
            }
        }
        public decimal? CurrentWaterFlow
        {
            get
            {
                return _currentWaterData?.CurrentWaterFlow();
            }
        }
        public decimal? GageHeight
        {
            get
            {
                return _currentWaterData?.GageHeight();
            }
        }
        public decimal? CurrentWaterTemp
        {
            get
            {
                return _currentWaterData?.CurrentWaterTemp();
            }
        }
        public void ClearGage()
        {
            PreferencesProvider.Instance.SavePreferenceString(CURRENT_WATER_SITE_KEY, "");
            PreferencesProvider.Instance.SavePreferenceString(CURRENT_WATER_SITE_NAME, "");
            _currentWaterData = null;
            WaterDataUpdated.Invoke(this, EventArgs.Empty);
        }

        public void SetGage(string siteNum, string stationName)
        {
            // Because CurrentGageName comes from loaded data, this early return happens only once
            // data is loaded, or when no data is loaded and stationName is null.
            if (siteNum == CurrentGageNumber && stationName == CurrentGageName)
                return;
            // ClearGage raises WaterDataUpdated before the new number and name are saved, so
            // handlers see an empty gage number and no data at that moment.
            ClearGage();
            PreferencesProvider.Instance.SavePreferenceString(CURRENT_WATER_SITE_KEY, siteNum);
            PreferencesProvider.Instance.SavePreferenceString(CURRENT_WATER_SITE_NAME, stationName);
        }

        public string CurrentGageNumber => PreferencesProvider.Instance.GetPreferenceString(CURRENT_WATER_SITE_KEY);

        public static string CURRENT_WATER_SITE_KEY
        {
            get
            {
                // With no key set, the key is built from the user id, so each user keeps a
                // separate gage; for example, user id 42 gives "42_CurrentWaterSiteKey".
                if (_currentWaterSiteKey == null)
                    return LoginManager.UserId + "_CurrentWaterSiteKey";
                return _currentWaterSiteKey;
            }
            set
            {
                _currentWaterSiteKey = value;
            }
        }

        public static string CURRENT_WATER_SITE_NAME
        {
            get
            {
                if (_currentWaterSiteName == null)
                    return LoginManager.UserId + "_CurrentWaterSiteName";
                return _currentWaterSiteName;
            }
            set
            {
                _currentWaterSiteName = value;
            }
        }

        public async Task UpdateWaterData(ApiService apiService, CancellationToken cancelToken = default)
        { 
            // Old data is dropped first; the returns for no gage or no network leave it null and
            // do not raise the event.
            _currentWaterData = null;
            if (string.IsNullOrWhiteSpace(CurrentGageNumber)) return;
            if (HasNoNetworkConnectivity()) return;

            try
            {
                var waterResult = await apiService.GetCurrentWaterData(CurrentGageNumber, cancelToken);
                if (waterResult.Success)
                {
                    _currentWaterData = waterResult.Payload;
                }
                // Raised after a failed result as well as a successful one, so listeners then find
                // the data null.
                WaterDataUpdated.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                _currentWaterData = null;
                WaterDataUpdated.Invoke(this, EventArgs.Empty);
                LoggingService.LogException(ex);
            }
        }
        /// <summary>
        /// Starts with an empty handler, so Invoke can be called without a null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> WaterDataUpdated = (a, b) => { };
    }
}
