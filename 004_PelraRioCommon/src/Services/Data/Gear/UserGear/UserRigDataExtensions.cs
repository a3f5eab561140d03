/*
 * Converts a stored rig record into a domain rig. One overload finds the rig's rod, reel and line
 * by Id in supplied collections. The other takes those items already resolved and also fills
 * Created, which the first leaves unset. The two overloads read Deleted through different
 * conversions.
 */
using PelraRio.Common.Extensions;
using PelraRio.LocalStorage.Models.UserGear;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserRigDataExtensions
    {
        public static Domain.UserGear.UserRig ToDomain(this UserRig dataRig, IEnumerable<Domain.UserGear.UserRod> rods, IEnumerable<Domain.UserGear.UserReel> reels, IEnumerable<Domain.UserGear.UserLine> lines)
        {
            var domain = new Domain.UserGear.UserRig
            {
                Id = dataRig.Id,
                Deleted = dataRig.DeletedDto == null ? (DateTimeOffset?)null : DateTimeOffset.Parse(dataRig.DeletedDto, CultureInfo.InvariantCulture),
                LastUpdated = dataRig.LastUpdated.ToDtoWithOffsetFromDto(dataRig.LastUpdatedDto),
                ImageUrl = dataRig.ImageUrl,
                Notes = dataRig.Notes,
                Name = dataRig.Name,
                ServerId = dataRig.ServerId
            };
            // Each linked Id must be present in its collection: First throws
            // InvalidOperationException when no item matches. An Id without a value leaves that
            // part of the rig null.
            if (dataRig.UserRodId.HasValue)
            {
                domain.UserRod = rods.First(r => r.Id == dataRig.UserRodId.Value);
            }
            if (dataRig.UserReelId.HasValue)
            {
                domain.UserReel = reels.First(r => r.Id == dataRig.UserReelId.Value);
            }
            if (dataRig.UserLineId.HasValue)
            {
                domain.UserLine = lines.First(l => l.Id == dataRig.UserLineId.Value);
            }
            return domain;
        }
        /// <summary>
        /// The rod, reel and line are assigned as given, so any of them may be null. Both Deleted
        /// and Created use ToNullableDto.
        /// </summary>
        public static Domain.UserGear.UserRig ToDomain(this UserRig dataRig, Domain.UserGear.UserRod rod, Domain.UserGear.UserReel reel, Domain.UserGear.UserLine line)
        {
            return new Domain.UserGear.UserRig
            {
                Id = dataRig.Id,
                Deleted = dataRig.DeletedDto.ToNullableDto(),
                LastUpdated = dataRig.LastUpdated.ToDtoWithOffsetFromDto(dataRig.LastUpdatedDto),
                ImageUrl = dataRig.ImageUrl,
                Notes = dataRig.Notes,
                Name = dataRig.Name,
                UserRod = rod,
                UserReel = reel,
                UserLine = line,
                ServerId = dataRig.ServerId,
                Created = dataRig.CreatedDto.ToNullableDto()
            };
        }
    }
}
