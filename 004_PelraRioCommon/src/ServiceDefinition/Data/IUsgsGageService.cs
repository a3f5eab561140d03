/*
 * Holds one selected USGS stream gage, set by site number and station name, along with its latest
 * readings. UpdateWaterData fetches data through the given ApiService, and WaterDataUpdated
 * signals new values. Flow, height and temperature are nullable decimals.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Domain;
using PelraRio.Common.Services.Api;

namespace PelraRio.Common.ServiceDefinition.Data
{
    public interface IUsgsGageService
    {
        void ClearGage();
        void SetGage(string siteNum, string stationName);

        Task UpdateWaterData(ApiService apiService, CancellationToken cancelToken = default);

        event EventHandler<EventArgs> WaterDataUpdated;

        string CurrentGageName { get; }
        string CurrentGageNumber { get; }
        bool HasWaterData { get; }
        decimal? CurrentWaterFlow { get; }
        decimal? GageHeight { get; }
        decimal? CurrentWaterTemp { get; }
    }
}
