// Stand-in for MvvmCross (location plugin): location values and options, and a watcher with no position source
// of its own. Whoever plays the device feeds it: OnLocation(...) reports a fix (it becomes CurrentLocation and,
// while started, reaches the success callback), OnError(...) reports a failure to the error callback.
using System;

namespace MvvmCross.Plugin.Location
{
    public class MvxCoordinates
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public double? AltitudeAccuracy { get; set; }
        public double? Heading { get; set; }
        public double? HeadingAccuracy { get; set; }
        public double? Speed { get; set; }
    }

    public class MvxGeoLocation
    {
        public MvxCoordinates Coordinates { get; set; } = new MvxCoordinates();
        public DateTimeOffset Timestamp { get; set; }
    }

    public enum MvxLocationAccuracy
    {
        Fine,
        Coarse
    }

    public enum MvxLocationTrackingMode
    {
        Foreground,
        Background
    }

    public class MvxLocationOptions
    {
        public MvxLocationAccuracy Accuracy { get; set; }
        public MvxLocationTrackingMode TrackingMode { get; set; }
        public TimeSpan TimeBetweenUpdates { get; set; }
        public int MovementThresholdInM { get; set; }
    }

    public enum MvxLocationErrorCode
    {
        ServiceUnavailable,
        PermissionDenied,
        PositionUnavailable,
        Timeout,
        Network,
        Canceled
    }

    public class MvxLocationError
    {
        public MvxLocationError(MvxLocationErrorCode code) => Code = code;

        public MvxLocationErrorCode Code { get; }
    }

    public interface IMvxLocationWatcher
    {
        void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error);
        void Stop();
        bool Started { get; }
        MvxGeoLocation CurrentLocation { get; }
    }

    public class MvxLocationWatcher : IMvxLocationWatcher
    {
        private Action<MvxGeoLocation> _success;
        private Action<MvxLocationError> _error;

        public bool Started { get; private set; }

        /// <summary>The options of the last Start, as the caller gave them.</summary>
        public MvxLocationOptions Options { get; private set; }

        /// <summary>The last fix reported through OnLocation; null until one is.</summary>
        public MvxGeoLocation CurrentLocation { get; private set; }

        public void Start(MvxLocationOptions options, Action<MvxGeoLocation> success, Action<MvxLocationError> error)
        {
            Options = options;
            _success = success;
            _error = error;
            Started = true;
        }

        public void Stop()
        {
            Started = false;
            _success = null;
            _error = null;
        }

        public void OnLocation(MvxGeoLocation location)
        {
            CurrentLocation = location;
            if (Started) _success?.Invoke(location);
        }

        public void OnError(MvxLocationError error)
        {
            if (Started) _error?.Invoke(error);
        }
    }
}
