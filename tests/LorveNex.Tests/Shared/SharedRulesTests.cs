/*
 * Pins down small shared helpers: parsing, integer arithmetic, coordinates, validation, badge
 * tables, a defaulting dictionary, fraction text, time text, clamping, string and enum helpers,
 * and subscription status. Each test calls a helper directly with edge values and checks the exact
 * result, with no app state or setup.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using JalvoTro.Shared;
using JalvoTro.Shared.Badges;
using JalvoTro.Shared.Dtos;
using JalvoTro.Web.Api.Models;
using JalvoTro.Web.Api.Models.CustomTypes;
using JalvoTro.Web.Api.Models.Extensions;
using JalvoTro.Web.Api.Services.Utils;
using Xunit;

namespace LorveNex.Tests.Shared
{
    /// <summary>Rules of parts 001 (JalvoTro.Shared) and 002 (JalvoTro.Web.Api.Models).</summary>
    public class SharedRulesTests
    {
        [Fact]
        public void PrimitiveTypeParser_ParsesThroughTheTypeConverter()
        {
            Assert.Equal(42, PrimitiveTypeParser.Parse<int>("42"));
            Assert.Equal(WaypointType.Catch, PrimitiveTypeParser.Parse<WaypointType>("Catch"));
            // Text the converter cannot read throws; it does not give a default.
            Assert.ThrowsAny<Exception>(() => PrimitiveTypeParser.Parse<int>("forty"));
        }

        [Fact]
        public void MulDiv_RoundsHalfUpWithoutOverflow()
        {
            // 7·3/4 = 5.25, which rounds down to 5.
            Assert.Equal(5, MathUtilities.MulDiv(7, 3, 4));
            // 1·1/2 = 0.5, which rounds up to 1.
            Assert.Equal(1, MathUtilities.MulDiv(1, 1, 2));
            // int.MaxValue·2 overflows an int, yet the result is exact, so the product is held in
            // a wider type.
            Assert.Equal(int.MaxValue, MathUtilities.MulDiv(int.MaxValue, 2, 2));
        }

        [Fact]
        public void GeoCoordinate_AllowsTheLimitsRoundsAndRejectsBeyond()
        {
            // ±90 and ±180 are accepted as they stand.
            var c = new GeoCoordinate(90, -180);
            c.Latitude = 12.3456789012;
            // The setter rounds to nine decimals: 12.3456789012 becomes 12.345678901.
            Assert.Equal(12.345678901, c.Latitude);
            Assert.Throws<ArgumentOutOfRangeException>(() => new GeoCoordinate(90.1, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => new GeoCoordinate(0, 180.1));
        }

        [Fact]
        public void ExpertModel_ValidatesWithAnExpertTypeWhoseIdIsOneToFive()
        {
            var expert = new ExpertModel { UserId = "u", ExpertType = new ExpertTypeModel { Id = 2 } };
            var unknownType = new ExpertTypeModel { Id = 6 };
            // The final true makes validation cover every property, not only the required ones, so
            // the id range is checked.
            Assert.True(Validator.TryValidateObject(expert, new ValidationContext(expert), null, true));
            Assert.False(Validator.TryValidateObject(unknownType, new ValidationContext(unknownType), null, true));
        }

        [Fact]
        public void BadgeLevels_EveryBadgeTypeHasSortedLevelsWithNames()
        {
            foreach (BadgeType type in Enum.GetValues(typeof(BadgeType)))
            {
                var levels = BadgeLevels.Levels(type);
                Assert.Equal(levels.OrderBy(l => l), levels);
                Assert.All(levels, l => Assert.NotEmpty(BadgeLevels.LevelName(type, l)));
            }
            Assert.Equal(new[] { 1, 5, 10, 100, 250, 1000, 2500, 5000 }, BadgeLevels.Levels(BadgeType.TotalCatches));
            // 7 lies between listed levels, so it has no name and gives an empty string rather
            // than an error.
            Assert.Equal(string.Empty, BadgeLevels.LevelName(BadgeType.TotalCatches, 7));
        }

        [Fact]
        public void DefaultDict_ReadingAMissingKeyStoresTheDefault()
        {
            var counts = new DefaultDict<string, System.Collections.Generic.List<int>>();
            counts["a"].Add(1);
            counts["a"].Add(2);
            Assert.Equal(new[] { 1, 2 }, counts["a"]);
            // The first read of "a" stores a new list, and later reads return that same list, so
            // the dictionary holds one entry with both values.
            Assert.Single(counts);
        }

        [Fact]
        public void FractionString_SumsMixedFractionsAndComparesText()
        {
            // Surrounding and repeated spaces are ignored: 6 + 1/2 = 6.5.
            Assert.Equal(6.5, new FractionString("  6   1/2 ").ToDouble());
            // Every part is summed: 1/2 + 2 + 2/3 = 3.1666…, compared to ten decimals.
            Assert.Equal(3 + 1 / 6d, new FractionString("1/2 2 2/3").ToDouble(), 10);
            Assert.Equal("6 1/2", (string)(FractionString)" 6  1/2");
            // Equality compares the normalised text, not the value, so 2/4 and 1/2 differ while a
            // leading space does not matter.
            Assert.NotEqual(new FractionString("2/4"), new FractionString("1/2"));
            Assert.Equal(new FractionString("1/2"), new FractionString(" 1/2"));
        }

        [Fact]
        public void TimeOfDayDescription_BoundsAreExclusiveAndNullIsEmpty()
        {
            // The hours are read in the value's own -05:00 offset, not in the machine's zone.
            string At(int h, int m) => new DateTimeOffset(2020, 1, 1, h, m, 0, TimeSpan.FromHours(-5)).TimeOfDayDescription();
            Assert.Equal("Early Morning", At(4, 59));
            Assert.Equal("Morning", At(5, 0));
            Assert.Equal("Afternoon", At(12, 0));
            Assert.Equal("Evening", At(17, 0));
            Assert.Equal("Night", At(21, 0));
            Assert.Equal(string.Empty, ((DateTimeOffset?)null).TimeOfDayDescription());
        }

        [Fact]
        public void RoundedHoursMinutes_CarriesSixtyMinutesAndPluralises()
        {
            // 1:59:40 rounds to 2:00, so the sixty minutes carry into the hours.
            Assert.Equal("2 hrs 0 mins", new TimeSpan(1, 59, 40).RoundedHoursMinutes());
            Assert.Equal("1 hr 1 min", new TimeSpan(1, 1, 0).RoundedHoursMinutes());
        }

        [Fact]
        public void GetBoundedValue_ClampsWithMaxWinningAndDefaultsNull()
        {
            Assert.Equal(3, 5.GetBoundedValue(0, 3));
            // With min 10 above max 3, the result is the max.
            Assert.Equal(3, 5.GetBoundedValue(10, 3));
            // A null value gives 20 here, and gives the third argument instead when one is passed.
            Assert.Equal(20, ((int?)null).GetBoundedValue(20, 1));
            Assert.Equal(25, ((int?)null).GetBoundedValue(50, 1, 25));
        }

        [Fact]
        public void StringExtensions_StripLineEndingsAndCheckFirstVowel()
        {
            // CR LF, LF, U+2028 and U+2029 are removed without putting a space in their place. The
            // space before "c" was already in the input.
            Assert.Equal("ab cd", "a\r\nb\u2028 c\nd\u2029".RemoveLineEndings());
            Assert.True("Apple".StartsWithVowel());
            // Leading whitespace is not skipped.
            Assert.False(" apple".StartsWithVowel());
        }

        [Fact]
        public void GetDescription_ReadsTheAttributeOrGivesNull()
        {
            Assert.Equal("Virtual", WaypointType.VirtualRod.GetDescription());
            // A value with no matching enum member has no attribute to read, so the result is
            // null.
            Assert.Null(((WaypointType)999).GetDescription());
        }

        [Fact]
        public void StripeSubscription_IsActiveWhenActiveOrTrialingInAnyCase()
        {
            Assert.True(new StripeSubscriptionDetails { Status = "Active" }.IsActive);
            Assert.True(new StripeSubscriptionDetails { Status = "trialing" }.IsActive);
            Assert.False(new StripeSubscriptionDetails { Status = "canceled" }.IsActive);
            // A null status counts as inactive.
            Assert.False(new StripeSubscriptionDetails().IsActive);
        }
    }
}
