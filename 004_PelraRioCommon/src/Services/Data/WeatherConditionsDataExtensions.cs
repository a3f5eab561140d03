/*
 * Converts weather conditions between the domain model, the local storage model and two API
 * response models. Going into storage, each time is written both as ticks and as text. Coming back
 * from storage, the times are rebuilt from those pairs. The API conversions copy the server's Id
 * into ServerId and SiteID into SiteName, and leave the local Id unset. This lets the save path
 * tell downloaded readings from readings taken on the device.
 */
using PelraRio.Common.Extensions;

namespace PelraRio.Common.Services.Data
{
   public static class WeatherConditionsDataExtensions
   {
       /// <summary>
       /// Returns null for null input. Deleted is stored as ticks plus invariant-culture text,
       /// while LastUpdated and Timestamp use the millisecond-precision text form.
       /// </summary>
       public static LocalStorage.Models.WeatherConditions ToData(
           this Domain.WeatherConditions domainWeather)
       {
           if (domainWeather == null)
               return null;

           var dataWeather = new LocalStorage.Models.WeatherConditions
           {
               Deleted = domainWeather.Deleted?.Ticks,
               DeletedDto = domainWeather.Deleted?.ToString(System.Globalization.CultureInfo.InvariantCulture),
               LastUpdated = domainWeather.LastUpdated.Ticks,
               LastUpdatedDto = domainWeather.LastUpdated.ToStringWithMs(),
               Timestamp = domainWeather.Timestamp.Ticks,
               TimestampDto = domainWeather.Timestamp.ToStringWithMs(),

               AirPressure = domainWeather.AirPressure,
               AirPressureTrend = domainWeather.AirPressureTrend,
               AirTemp = domainWeather.AirTemp,
               Clarity = domainWeather.Clarity,
               Moon = domainWeather.Moon,
               SiteName = domainWeather.SiteName,
               WaterFlow = domainWeather.WaterFlow,
               WaterGauge = domainWeather.WaterGauge,
               WaterLevel = domainWeather.WaterLevel,
               WaterDepth = domainWeather.WaterDepth,
               WaterTemp = domainWeather.WaterTemp,
               Wind = domainWeather.Wind,
               WindDirection = domainWeather.WindDirection,

               ServerId = domainWeather.ServerId,
           };

           // When the domain Id is null, the storage model's Id is left at its default rather than
           // being assigned.
           if(domainWeather.Id.HasValue)
           {
               dataWeather.Id = domainWeather.Id.Value;
           }
           return dataWeather;
       }

       /// <summary>
       /// Returns null for null input. Deleted is rebuilt only when its text is present; otherwise
       /// it stays null. LastUpdated and Timestamp are each rebuilt from their stored ticks and
       /// text together.
       /// </summary>
       public static Domain.WeatherConditions ToDomain(
           this LocalStorage.Models.WeatherConditions dataWeather)
       {
           if (dataWeather == null)
               return null;

           var domainWeather = new Domain.WeatherConditions
           {
               Id = dataWeather.Id,
               Deleted = dataWeather.DeletedDto?.ToNullableDto(),
               LastUpdated = dataWeather.LastUpdated.ToDtoWithOffsetFromDto(dataWeather.LastUpdatedDto),
               Timestamp = dataWeather.Timestamp.ToDtoWithOffsetFromDto(dataWeather.TimestampDto),

               AirPressure = dataWeather.AirPressure,
               AirPressureTrend = dataWeather.AirPressureTrend,
               AirTemp = dataWeather.AirTemp,
               Clarity = dataWeather.Clarity,
               Moon = dataWeather.Moon,
               SiteName = dataWeather.SiteName,
               WaterFlow = dataWeather.WaterFlow,
               WaterGauge = dataWeather.WaterGauge,
               WaterLevel = dataWeather.WaterLevel,
               WaterTemp = dataWeather.WaterTemp,
               WaterDepth = dataWeather.WaterDepth,
               Wind = dataWeather.Wind,
               WindDirection = dataWeather.WindDirection,

               ServerId = dataWeather.ServerId,
           };

           return domainWeather;
       }

       /// <summary>
       /// Unlike the other converters, this one and the next have no null check, so the caller must
       /// pass a non-null model. Moon is cast straight to int, with no scaling, and Icon is not
       /// copied.
       /// </summary>
       public static Domain.WeatherConditions ToDomain(this JalvoTro.Web.Api.Models.WeatherConditions.WeatherConditionModel apiWeather)
       {
            return new Domain.WeatherConditions
           {
                Deleted = apiWeather.Deleted,
                LastUpdated = apiWeather.LastUpdated,
                Timestamp = apiWeather.Timestamp,

                AirPressure = apiWeather.AirPressure,
                AirPressureTrend = apiWeather.AirPressureTrend,
                AirTemp = apiWeather.AirTemp,
                Clarity = apiWeather.Clarity,
                Moon = apiWeather.Moon is null ? (int?)null : (int)apiWeather.Moon,
                SiteName = apiWeather.SiteID,
                WaterFlow = apiWeather.WaterFlow,
                WaterGauge = apiWeather.WaterGauge,
                WaterTemp = apiWeather.WaterTemp,
                WaterDepth = apiWeather.WaterDepth,
                Wind = apiWeather.Wind,
                WindDirection = apiWeather.WindDirection,

                ServerId = apiWeather.Id,
            };
       }

       /// <summary>
       /// This conversion also copies Icon. Moon is multiplied by 100 before the cast: if it holds
       /// a fraction such as 0.456, it becomes 45.6, and the cast drops the decimals to give 45.
       /// </summary>
       public static Domain.WeatherConditions ToDomain(this JalvoTro.Web.Api.Models.Weather.CurrentConditions apiWeather)
       {
            return new Domain.WeatherConditions
           {
                Deleted = apiWeather.Deleted,
                LastUpdated = apiWeather.LastUpdated,
                Timestamp = apiWeather.Timestamp,

                AirPressure = apiWeather.AirPressure,
                AirPressureTrend = apiWeather.AirPressureTrend,
                AirTemp = apiWeather.AirTemp,
                Clarity = apiWeather.Clarity,
                Icon = apiWeather.Icon,
                Moon = apiWeather.Moon is null ? (int?)null : (int)(100 * apiWeather.Moon),
                SiteName = apiWeather.SiteID,
                WaterFlow = apiWeather.WaterFlow,
                WaterGauge = apiWeather.WaterGauge,
                WaterTemp = apiWeather.WaterTemp,
                WaterDepth = apiWeather.WaterDepth,
                Wind = apiWeather.Wind,
                WindDirection = apiWeather.WindDirection,

                ServerId = apiWeather.Id,
            };
       }
   }
}
