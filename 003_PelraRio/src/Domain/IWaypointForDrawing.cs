/*
 * Contract for waypoints a map can draw: type, position, pin state, photo, timestamp and owner. It
 * also has two getters that supply image names for rendering. Id is nullable, so a waypoint can be
 * drawn before it has an id.
 */
using JalvoTro.Shared;
using System;

namespace PelraRio.Domain
{
    public interface IWaypointForDrawing
    {
        int? Id { get; set; }
        WaypointType WaypointType { get; set; }
        decimal Latitude { get; set; }
        decimal Longitude { get; set; }
        bool Pinned { get; set; }
        string PhotoFileName { get; set; }
        DateTimeOffset Timestamp { get; set; }
        string OwnerId { get; set; }

        string GetImageName();
        string GetWaypointsImage();
    }
}
