/*
 * Pins down pure domain rules without storage: how ServiceResult failures behave and convert
 * between payload types, and the distance, parsing, gap and translation maths in MappingUtilities.
 * It also covers badge icons, text and colours, the images chosen for each waypoint type, rod
 * length text, gear snapshot lookups and trip participant copying. Each test calls the code
 * directly and asserts fixed expected values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Badges;
using PelraRio;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using Xunit;
using Units = PelraRio.MappingUtilities.DistanceUnits;

namespace LorveNex.Tests.Shared
{
    /// <summary>Rules of part 003 (PelraRio): results, distances and domain conversions.</summary>
    public class DomainRulesTests
    {
        [Fact]
        public void ServiceResult_FailedPayloadThrowsAndFailuresCarryOver()
        {
            var boom = new Exception("boom");
            var failed = ServiceResult<string>.IsFailure("no", boom);
            // Reading the payload of a failure throws instead of returning a default.
            Assert.Throws<InvalidOperationException>(() => failed.Payload);
            // Converting a failure to another payload type keeps both its message and its
            // exception; passing a success to that overload is rejected with ArgumentException.
            var cast = ServiceResult<int>.IsFailure(failed);
            Assert.Equal(("no", boom), (cast.FailureMessage, cast.Exception));
            Assert.Throws<ArgumentException>(() => ServiceResult<int>.IsFailure(ServiceResult.IsSuccess()));
            // The non-generic IsFailure accepts a success and still yields a failure.
            Assert.True(ServiceResult.IsFailure(ServiceResult.IsSuccess()).Failure);
            Assert.True(ServiceResult<string>.IsSuccess("x").ToServiceResult().Success);
            Assert.Equal("x", ServiceResult<string>.IsSuccess("x").Cast<string, object>().Payload);
            Assert.Equal("no", failed.Cast<string, object>().FailureMessage);
        }

        [Fact]
        public void Distance_OneDegreeOfLatitudeInEachUnit()
        {
            // One degree of latitude along a meridian is about 69.09 miles. The other units expect
            // that figure times the mile-to-kilometre and mile-to-nautical-mile factors, checked
            // to one decimal.
            Assert.Equal(69.09, MappingUtilities.Distance(0d, 0, 1, 0, Units.Miles), 2);
            Assert.Equal(69.09 * 1.609344, MappingUtilities.Distance(0d, 0, 1, 0, Units.Kilometers), 1);
            Assert.Equal(69.09 * 0.8684, MappingUtilities.Distance(0d, 0, 1, 0, Units.NauticalMiles), 1);
            // The decimal overload returns exactly zero for identical points.
            Assert.Equal(0m, MappingUtilities.Distance(45.5m, -122.6m, 45.5m, -122.6m, Units.Miles));
        }

        [Fact]
        public void TryParseCoords_AcceptsCommaOrSpaceAndRejectsText()
        {
            Assert.True(MappingUtilities.TryParseCoords("45.5, -122.6", out var c));
            Assert.Equal((45.5m, -122.6m), c);
            // A leading plus sign and a plain space as separator are both accepted.
            Assert.True(MappingUtilities.TryParseCoords("+1 2", out c));
            Assert.False(MappingUtilities.TryParseCoords("north", out c));
            // On failure the out value is reset to (0, 0), even though it held (1, 2) from the
            // previous call.
            Assert.Equal((0m, 0m), c);
        }

        [Fact]
        public void HasGap_WhenTooFastOrTooLongApartButNotForShortSteps()
        {
            var t = DateTimeOffset.Now;
            PathPoint P(decimal lat, double seconds) => new PathPoint { Latitude = lat, Longitude = 0, Timestamp = t.AddSeconds(seconds) };
            // 0.001° in 60 s is no gap, and 0.1° in 1 s is too fast. The same 0.001° step after 16
            // minutes is too long apart, while 0.00001° in 1 s is no gap.
            Assert.False(MappingUtilities.HasGap(P(0, 0), P(0.001m, 60)));
            Assert.True(MappingUtilities.HasGap(P(0, 0), P(0.1m, 1)));
            Assert.True(MappingUtilities.HasGap(P(0, 0), P(0.001m, 16 * 60)));
            Assert.False(MappingUtilities.HasGap(P(0, 0), P(0.00001m, 1)));
            // Points so close that rounding takes the cosine past 1: no gap.
            var near = new PathPoint { Latitude = 46.24446m, Longitude = -93.25m, Timestamp = t };
            Assert.False(MappingUtilities.HasGap(near, new PathPoint { Latitude = 46.24446m, Longitude = -93.250001m, Timestamp = t.AddSeconds(60) }));
        }

        [Fact]
        public void TranslateCoordinate_MovesByMetresAlongTheAngle()
        {
            // The distance is 6378137·π/180 metres, which these assertions treat as one degree of
            // arc; angle π/2 points north, so latitude must rise by exactly 1.
            var north = MappingUtilities.TranslateCoordinate(0, 0, 6378137 * Math.PI / 180, Math.PI / 2);
            Assert.Equal(1, north.Latitude, 6);
            Assert.Equal(0, north.Longitude, 6);
            // At latitude 60 the same distance eastward (angle 0) must span 2 degrees of
            // longitude, because cos 60° is 0.5.
            var east = MappingUtilities.TranslateCoordinate(60, 0, 6378137 * Math.PI / 180, 0);
            Assert.Equal(2, east.Longitude, 6);
        }

        [Fact]
        public void Badges_EveryTypeHasAnIconAndEventText()
        {
            // Covers every enum value, so a badge type added without an icon or event text fails
            // here.
            foreach (BadgeType type in Enum.GetValues(typeof(BadgeType)))
            {
                Assert.StartsWith("badge_", new Badge(type).IconName);
                var badge = new UserBadge { Type = type, Level = 1, Brand = new Brand { Name = "Acme" } };
                // A level of 1 must show up in the event text for every type.
                Assert.Contains("1", badge.EarnedEventDescription);
            }
            Assert.Equal("badge_total_trips_foot", new Badge(BadgeType.TotalTripsOnFoot).IconName);
        }

        [Fact]
        public void UserBadge_ColoursComeFromBrandHexOrDefault()
        {
            // A six-digit hex with # gets full alpha 255; an eight-digit value carries its own
            // alpha first (0x80), then red (0xFF).
            var badge = new UserBadge { Brand = new Brand { BadgeBackgroundColor = "#102030", BadgeForegroundColor = "80FF0000" } };
            Assert.Equal((255, 0x10, 0x20, 0x30), (badge.BackgroundColor.A, badge.BackgroundColor.R, badge.BackgroundColor.G, badge.BackgroundColor.B));
            Assert.Equal((0x80, 255), (badge.AccentColor.A, badge.AccentColor.R));
            // Without a brand colour the background falls back to white.
            Assert.Equal(System.Drawing.Color.White.ToArgb(), new UserBadge().BackgroundColor.ToArgb());
        }

        [Fact]
        public void Waypoint_ImagesFollowTheType()
        {
            Assert.Equal("gear_icon.png", Waypoint.WaypointIconForType(WaypointType.GearChange));
            Assert.Equal("waypoint_vr_map.png", Waypoint.WaypointImageForType(WaypointType.VirtualRod));
            Assert.Equal("smart_icon.png", Waypoint.WaypointIconForType(WaypointType.Smart));
            // An undefined type 0 throws instead of yielding a default image.
            Assert.Throws<NotImplementedException>(() => Waypoint.WaypointIconForType(0));
        }

        [Fact]
        public void UserRod_LengthShowsFeetAndInches()
        {
            // 90 inches shows as 7 feet 6 inches. Whole feet leave out the inches and under a foot
            // leaves out the feet. No length gives an empty string.
            Assert.Equal("7'6\"", new UserRod { LengthInches = 90 }.GetLengthDisplayText());
            Assert.Equal("7'", new UserRod { LengthInches = 84 }.GetLengthDisplayText());
            Assert.Equal("6\"", new UserRod { LengthInches = 6 }.GetLengthDisplayText());
            Assert.Equal(string.Empty, new UserRod().GetLengthDisplayText());
        }

        [Fact]
        public void GearSnapshot_FindsReferencesByGearClassName()
        {
            // References are matched on the Type string. Both UserConnectedTech entries come back,
            // while the absent lure gives null.
            var snapshot = new GearSnapshot { AllGear = new List<UserGearReference>
            {
                new UserGearReference { Id = 1, Type = "UserRig" },
                new UserGearReference { Id = 2, Type = "UserConnectedTech" },
                new UserGearReference { Id = 3, Type = "UserConnectedTech" },
            } };
            Assert.Equal(1, snapshot.UserRigReference.Id);
            Assert.Equal(new[] { 2, 3 }, snapshot.ConnectedTechReferences.Select(r => r.Id));
            Assert.Null(snapshot.UserLureReference);
            // A null AllGear reads back as an empty list.
            Assert.Empty(new GearSnapshot { AllGear = null }.AllGear);
        }

        [Fact]
        public void Trip_ParticipantsAreCopiedInAndOut()
        {
            // The setter copies the list, so adding to the original afterwards leaves the trip
            // with one participant; assigning null reads back as an empty list.
            var list = new List<Guid> { Guid.NewGuid() };
            var trip = new Trip { Participants = list };
            list.Add(Guid.NewGuid());
            Assert.Single(trip.Participants);
            trip.Participants = null;
            Assert.Empty(trip.Participants);
        }
    }
}
