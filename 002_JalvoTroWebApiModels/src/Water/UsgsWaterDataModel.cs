using System;
using System.Linq;

namespace JalvoTro.Web.Api.Models.Water
{
    /// <summary>
    /// Recent readings of one USGS gage, as USGS reports them (water temperature in °C, flow in
    /// cubic feet per second, gage height in feet).
    /// </summary>
    public class UsgsWaterDataModel
    {
        public const string WaterTemperatureCode = "00010";
        public const string DischargeCode = "00060";
        public const string GageHeightCode = "00065";

        public string SiteNum { get; set; }

        public string SiteName { get; set; }

        public UsgsReadingModel[] Readings { get; set; }

        public string CurrentGageName() => SiteName;

        public decimal? CurrentWaterFlow() => Latest(DischargeCode);

        public decimal? GageHeight() => Latest(GageHeightCode);

        /// <summary>
        /// The latest water temperature, in °F.
        /// </summary>
        public decimal? CurrentWaterTemp() => Latest(WaterTemperatureCode) * 9 / 5 + 32;

        /// <summary>
        /// The value of the newest reading of a parameter; null when there is none.
        /// </summary>
        private decimal? Latest(string parameterCode)
        {
            return Readings?.Where(r => r.ParameterCode == parameterCode && r.Value.HasValue)
                           .OrderByDescending(r => r.DateTime)
                           .FirstOrDefault()?.Value;
        }
    }

    public class UsgsReadingModel
    {
        public string ParameterCode { get; set; }

        public DateTimeOffset DateTime { get; set; }

        public decimal? Value { get; set; }
    }
}
