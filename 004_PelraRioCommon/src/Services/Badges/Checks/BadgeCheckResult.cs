/*
 * Immutable result of one badge check, holding whether it succeeded, the brand, the earn time, the
 * trip behind it if any, and the level. TimeEarned and Level are nullable, but this constructor
 * always sets them.
 */
using System;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.Services.Badges.Checks
{
    public struct BadgeCheckResult
    {
        public BadgeCheckResult(bool isSuccess, Brand brand, DateTimeOffset timeEarned, int? earnedTripId, int level)
        {
            IsSuccess = isSuccess;
            Brand = brand;
            TimeEarned = timeEarned;
            EarnedTripId = earnedTripId;
            Level = level;
        }

        public bool IsSuccess { get; }
        public DateTimeOffset? TimeEarned { get; }
        public int? EarnedTripId { get; }
        public int? Level { get; }
        public Brand Brand { get; }
    }
}
