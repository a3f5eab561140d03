/*
 * Builds the display strings for a trip statistics header: catch count, trip time, speed,
 * distance, waypoint count, water depth and water temperature. Water temperature and depth can
 * arrive at any time through messenger subscriptions made in the constructor. Everything else is
 * recomputed only when UpdateFromTrip is called. That method reads the running trip, the last
 * observed location, the per-trip catch, waypoint and cast lookups, and the connection status of
 * the current device. Each value property raises a change notification when set, so a bound view
 * refreshes after every update.
 */
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;
using JalvoTro.Shared;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit.StatsHeader
{
    public class StatsHeaderViewModel : ViewModelBase
    {
        /// <summary>
        /// Colour strings given to WaterDataColor: the disabled one while no device is connected
        /// and the enabled one while a device reports Connected.
        /// </summary>
        private const string _disabledColor = "AAAAAA";
        private const string _enabledColor = "000000";

        private readonly ILocationService _locationService;
        private readonly IDevicesService _devicesService;
        private readonly IMvxMessenger _messenger;
        private readonly IRalvitorService _ralvitorService;

        private string _catchesValue;
        private string _tripTimeValue;
        private string _mphValue;
        private string _distanceValue;
        private string _waypoints = "Waypoints";
        private string _waypointsValue;
        /// <summary>
        /// The tokens are kept in fields because the MvvmCross messenger drops a subscription once
        /// its token is no longer referenced.
        /// </summary>
        private MvxSubscriptionToken _sub;
        private MvxSubscriptionToken _sub2;
        private string _depthValue;
        private string _waterTempValue;
        /// <summary>
        /// Starts greyed out until UpdateFromTrip sees a connected device.
        /// </summary>
        private string _waterDataColor = _disabledColor;
        public string CatchesHeader { get; } = "Catches";
        public string TripTimeHeader { get; } = "Trip Time";
        public string MPHText { get; } = "MPH";
        public string DistanceText { get; } = "Distance";

        public StatsHeaderViewModel(ILocationService locationService, IDevicesService devicesService, IMvxMessenger messenger, IRalvitorService ralvitorService)
        {
            _locationService = locationService ?? throw new ArgumentNullException(nameof(locationService));
            _devicesService = devicesService ?? throw new ArgumentNullException(nameof(devicesService));
            _messenger = messenger;
            _ralvitorService = ralvitorService ?? throw new ArgumentNullException(nameof(ralvitorService));

            // Both handlers write "value units", so a temperature message with Temp 68 and Units
            // "F" shows as "68 F".
            _sub = _messenger.Subscribe<WaterTemperatureMessage>(OnWaterTempMessage);
            _sub2 = _messenger.Subscribe<WaterDepthMessage>(OnWaterDepthMessage);
        }

        private void OnWaterTempMessage(WaterTemperatureMessage obj)
        {
            WaterTempValue = string.Format("{0} {1}", obj.Temp, obj.Units);
        }

        private void OnWaterDepthMessage(WaterDepthMessage obj)
        {
            // UpdateFromTrip also writes DepthValue while a device is connected, so whichever of
            // the two runs last decides what is shown.
            DepthValue = string.Format("{0} {1}", obj.Depth, obj.Units);
        }

        public string CatchesValue
        {
            get => _catchesValue;
            set
            {
                _catchesValue = value;
                RaisePropertyChanged(nameof(CatchesValue));
            }
        }

        public string TripTimeValue
        {
            get => _tripTimeValue;
            set
            {
                _tripTimeValue = value;
                RaisePropertyChanged(nameof(TripTimeValue));
            }
        }

        public string MPHValue
        {
            get => _mphValue;
            set
            {
                _mphValue = value;
                RaisePropertyChanged(nameof(MPHValue));
            }
        }

        public string DistanceValue
        {
            get => _distanceValue;
            set
            {
                _distanceValue = value;
                RaisePropertyChanged(nameof(DistanceValue));
            }
        }

        public string WaypointText
        {
            get => _waypoints;
        }

        public string WaypointsValue
        {
            get => _waypointsValue;
            set
            {
                _waypointsValue = value;
                RaisePropertyChanged(nameof(WaypointsValue));
            }
        }

        public string DepthLabel
        {
            get => "Depth";
        }

        public string DepthValue
        {
            get => _depthValue;
            set
            {
                _depthValue = value;
                RaisePropertyChanged(nameof(DepthValue));
            }
        }

        public string WaterTempLabel
        {
            get => "Water Temp";
        }

        public string WaterTempValue
        {
            get => _waterTempValue;
            set
            {
                _waterTempValue = value;
                RaisePropertyChanged(nameof(WaterTempValue));
            }
        }

        public string WaterDataColor 
        { 
            get => _waterDataColor; 
            set => SetProperty(ref _waterDataColor, value); 
        }

        /// <summary>
        /// A null span is treated as zero and shows as "0hr 0m 0s".
        /// </summary>
        private string FormatTripTime(TimeSpan? tripTime)
        {
            var time = tripTime ?? TimeSpan.Zero;
            // Whole days are counted into the hours. For example, 26h 5m shows as "26hr 5m 0s".
            return $"{(int)time.TotalHours}hr {time.Minutes}m {time.Seconds}s";
        }

        /// <summary>
        /// Returns "-:-" when either count is zero. When caught divides evenly by casts the
        /// fraction is zero: 2 casts and 6 caught give 3.0, shown as "1:3". Otherwise the raw
        /// counts are joined, so 4 casts and 3 caught give "4:3".
        /// </summary>
        private string FormatRatio(int casts, int caught)
        {
            if (casts == 0 || caught == 0)
            {
                return "-:-";
            }
            double rawRatio = (double)caught / (double)casts;
            //rounding ratio
            if (Math.Abs(rawRatio % 1) <= 4.94e-322)
            {
                return "1:" + Math.Round(rawRatio);
            }

            return casts + ":" + caught;
        }

        /// <summary>
        /// Does nothing unless a trip is running. A failed catch, waypoint or cast lookup falls
        /// back to an empty array, so its count shows as zero instead of stopping the update.
        /// </summary>
        public void UpdateFromTrip()
        {
            if (TripService.TripRunning == false) return;
            // A missing trip id becomes 0 before it is passed to the lookups.
            int tripId = TripService.TripId.GetValueOrDefault();
            var trip = TripService.Trip;

            var loc = _locationService.LastObservedLocation;
            var catches = Array.Empty<Catch>();
            var catchesResult = CatchDataService.GetCatches(tripId);
            if (catchesResult.Success)
            {
                catches = catchesResult.Payload;
            }

            var waypoints = new IWaypointForDrawing[]
            {
            };

            var waypointsResult = WaypointDataService.GetWaypointsForDrawing(tripId);
            if (waypointsResult.Success == true)
            {
                waypoints = waypointsResult.Payload;
            }

            var casts = new Cast[] { };
            var castsResult = TripDataService.GetCastsForTrip(tripId);
            if (castsResult.Success == true)
            {
                casts = castsResult.Payload;
            }

            double mph = 0;
            // A null location, null coordinates, null speed or a speed of zero or less leaves mph
            // at 0. The factor converts metres per second to miles per hour, so a Speed of 5 gives
            // 11.1847.
            if (loc?.Coordinates?.Speed > 0)
            {
                mph = loc.Coordinates.Speed.Value * 2.23694;
            }

            // The value is truncated, not rounded: 11.1847 becomes 111.847, then 111, then 11.1,
            // shown as "11.1".
            MPHValue = string.Format("{0:0.0}", Math.Truncate(mph * 10) / 10);
            CatchesValue = catches.Length.ToString();

            // If the subtraction gives null, FormatTripTime shows the trip time as zero.
            TripTimeValue = FormatTripTime(DateTime.Now - trip.TripStart);

            // A null distance shows "0.0". Any other distance is truncated to one decimal, so 3.46
            // shows as "3.4".
            DistanceValue = trip.Distance == null ? "0.0" : string.Format("{0:0.0}", Math.Truncate((double)trip.Distance * 10) / 10);

            // The list is empty, so every waypoint counts: 5 waypoints and 2 catches give "3".
            var excludedWaypointTypes = new List<WaypointType>();
            // Types in the exclusion list are left out and the catch count is subtracted, so the
            // result can be below zero.
            var waypointCompensationCount = waypoints.Count(c => !excludedWaypointTypes.Contains(c.WaypointType)) - catches.Length; ;
            WaypointsValue = waypointCompensationCount.ToString();

            // Only a Connected status turns the water data colour on and copies the device depth,
            // where a null depth becomes an empty string. In every other case only the colour is
            // greyed, and DepthValue keeps whatever it last held.
            if (_ralvitorService?.CurrentDevice?.ConnectionStatus == PelraRio.Common.Models.Messages.DeviceStatusMessage.StatusEnum.Connected)
            {
                WaterDataColor = _enabledColor;
                DepthValue = _ralvitorService.WaterDepth?.ToString() ?? string.Empty;
            }
            else
            {
                WaterDataColor = _disabledColor;
            }
        }
    }
}
