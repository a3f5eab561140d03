/*
 * Copies a drawable waypoint's id, type, photo name and coordinates into an Android-compatible
 * object, and defines equality that compares those values field by field.
 */
using System;
using Android.Gms.Maps.Model;
using JalvoTro.Shared;
using PelraRio.Domain;
using Java.Lang;

namespace LorveNex.Droid.Mapping
{
    public class WaypointTag : Java.Lang.Object
    {
        public int? Id { get; set; }

        public WaypointType WaypointType { get; set; }
        public string PhotoName { get; set; }
        public LatLng Position { get; set; }

        public WaypointTag(IWaypointForDrawing waypoint)
        {
            Id = waypoint.Id;
            WaypointType = waypoint.WaypointType;
            PhotoName = waypoint.PhotoFileName;
            // Latitude and longitude are cast to double because LatLng takes doubles.
            Position = new LatLng((double)waypoint.Latitude, (double)waypoint.Longitude );
        }
        
        public override bool Equals(object obj)
        {
            var tag = obj as WaypointTag;
            // A non-WaypointTag argument becomes null here, and because this is never null, the
            // operator then returns false.
            return (this == tag);
        }

        public bool Equals(WaypointTag other)
        {
            // Positions are compared by their latitude and longitude values, not by LatLng
            // reference. Id is nullable, and two null Ids count as equal.
            return other != null &&
                   Id == other.Id &&
                   WaypointType == other.WaypointType &&
                   PhotoName == other.PhotoName &&
                   Position.Latitude == other.Position.Latitude &&
                   Position.Longitude == other.Position.Longitude;
        }

        public override int GetHashCode() => System.HashCode.Combine(Id, WaypointType, PhotoName, Position);
        public static bool operator !=(WaypointTag x, WaypointTag y) => !(x == y);
        /// <summary>
        /// Two null operands are equal; otherwise the left operand's typed Equals decides.
        /// </summary>
        public static bool operator ==(WaypointTag x, WaypointTag y) => x is null ? y is null : x.Equals(y);
    }
}
