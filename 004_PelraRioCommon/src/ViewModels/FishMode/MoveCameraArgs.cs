/*
 * Event data that asks a map to move its camera to a location, optionally resetting the zoom;
 * resetZoom defaults to false.
 */
using MvvmCross.Plugin.Location;
using System;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class MoveCameraArgs : EventArgs
    {
        public readonly MvxGeoLocation Location;
        public readonly bool ResetZoom;

        public MoveCameraArgs(MvxGeoLocation location, bool resetZoom = false)
        {
            Location = location;
            ResetZoom = resetZoom;
        }
    }
}
