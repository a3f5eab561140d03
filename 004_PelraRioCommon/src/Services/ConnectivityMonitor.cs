/*
 * Listens for network changes from the Connectivity plugin. For each change that differs from the
 * last one seen, it logs an event and, while a trip runs, saves a connection-change time-track
 * record for that trip. Both handlers read the current status, take the first reported connection
 * type or "None", and share the last-seen status and type fields, so a state seen by one handler
 * is skipped when the other reports it. StartMonitoringConnection attaches the handlers and
 * StopMonitoringConnection detaches the same ones.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Trips;
using PelraRio.Domain;
using MvvmCross;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using static JalvoTro.Shared.TripTimeTrackType;

namespace PelraRio.Common.Services
{
    public class ConnectivityMonitor : IConnectivityMonitor
    {
        /// <summary>
        /// Last status and type that were passed on; the status starts null, so the first event
        /// never counts as a duplicate.
        /// </summary>
        private string  _lastConnectionType;
        private bool?   _lastConnectionStatus;

        public void StartMonitoringConnection()
        {
            CrossConnectivity.Current.ConnectivityChanged += ConnectivityChanged;
            CrossConnectivity.Current.ConnectivityTypeChanged += ConnectivityTypeChanged;
        }

        public void StopMonitoringConnection()
        {
            CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;
            CrossConnectivity.Current.ConnectivityTypeChanged -= ConnectivityTypeChanged;
        }

        /// <summary>
        ///     Not Implemented in iOS but is in Android
        /// </summary>
        void ConnectivityTypeChanged(object sender, ConnectivityTypeChangedEventArgs e)
        {
            var networkStatus = CrossConnectivity.Current.IsConnected;
            // Only the first entry in the reported list becomes the recorded type; any later
            // entries are dropped.
            var networkType = e.ConnectionTypes.Any()
                ? e.ConnectionTypes.FirstOrDefault().ToString()
                : "None";

            // The state is stored before logging, so a repeat of the same status and type from
            // either handler returns here without logging again.
            if (GotDuplicateEvent(networkStatus, networkType)) return;
            _lastConnectionStatus = networkStatus;
            _lastConnectionType = networkType;

            Dictionary<string, string> networkData = new Dictionary<string, string>
            {
                {"ConnectionType", networkType},
                {"IsConnected", e.IsConnected.ToString()}
            };

            // The log text and the IsConnected entry use the event's own flag, while the duplicate
            // check and the trip record use CrossConnectivity.Current.IsConnected as read when the
            // handler runs.
            LoggingService.LogEvent("Connectivity Type Changed", $"New connection type: {networkType} IsConnected: {e.IsConnected}", networkData);

            // Records are saved only while the trip service reports a running trip.
            if (_tripService.TripRunning)
            {
                LogTripTimeTrackingEvent(networkStatus, networkType);
            }
        }

        void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            var networkStatus = CrossConnectivity.Current.IsConnected;
            var networkType = CrossConnectivity.Current.ConnectionTypes.Any()
                ? CrossConnectivity.Current.ConnectionTypes.FirstOrDefault().ToString()
                : "None";

            if (GotDuplicateEvent(networkStatus, networkType)) return;
            _lastConnectionStatus = networkStatus;
            _lastConnectionType = networkType;

            Dictionary<string, string> networkData = new Dictionary<string, string>
            {
                {"ConnectionType", networkType},
                {"IsConnected", e.IsConnected.ToString()}
            };

            LoggingService.LogEvent("Connectivity Changed", $"New status IsConnected: {e.IsConnected}", networkData);

            if (_tripService.TripRunning)
            {
                LogTripTimeTrackingEvent(networkStatus, networkType);
            }
        }

        private void LogTripTimeTrackingEvent(bool isConnected,string connectionType)
        {
            // When TripId is null, GetValueOrDefault stores the default of its underlying type as
            // the trip id.
            TripTimeTrack tripTimeTrack = new TripTimeTrack
            {
                TripEventType = CONNECTIONCHANGE,
                ConnectionType = connectionType,
                IsConnected = isConnected,
                TripId = _tripService.TripId.GetValueOrDefault(),
                EventTime = System.DateTimeOffset.Now
            };
            _tripDataService.SaveTripTimeTrack(tripTimeTrack);
        }

        private bool GotDuplicateEvent(bool isConnected, string connectionType)
        {
            return (_lastConnectionType == connectionType && isConnected == _lastConnectionStatus);
        }
        /// <summary>
        /// Both services are resolved when the monitor is constructed, so they must be registered
        /// in the IoC container before it is created.
        /// </summary>
        readonly TripService     _tripService = Mvx.IoCProvider.Resolve<TripService>();
        readonly TripDataService _tripDataService = Mvx.IoCProvider.Resolve<TripDataService>();
    }
}
