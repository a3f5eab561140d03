/*
 * Checks shared rules that need no platform: cancellation in a keyed async lock, substring search
 * in a trie with a minimum query length, moon-phase bucketing by illumination fraction, display
 * text of enums and compass points, map SDK capabilities, and share-badge awards. Each test builds
 * its object directly and asserts on what it returns, with no state shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Shared.Badges;
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Common;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.DataStructures;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Services.Badges.Checks;
using PelraRio.Common.Services.Mapping;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using Xunit;
using Phase = PelraRio.Common.MoonPhaseCalculator.MoonPhase;

namespace LorveNex.Tests.Common
{
    /// <summary>Rules of part 004 that need no platform: search, moon, units, maps, badges and the keyed lock.</summary>
    public class CommonRulesTests
    {
        [Fact]
        public async Task AsyncLocker_ACancelledWaitLeavesTheLockFree()
        {
            var locker = new AsyncLocker<int>();
            // The token is already cancelled, so LockAsync for key 1 throws at once.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => locker.LockAsync(1, new CancellationToken(true)));
            // A later lock must complete within 30 seconds; otherwise WaitAsync throws
            // TimeoutException and the test fails.
            await locker.LockAsync(2).WaitAsync(TimeSpan.FromSeconds(30));
        }

        [Fact]
        public void GearSearch_FindsKeysContainingTheQuery_FromTheMinimumLength()
        {
            // The argument 2 is the minimum query length.
            var trie = new UkkonenTrie<string>(2);
            foreach (var (key, value) in new[] { ("spinnerbait", "A"), ("jig", "B"), ("bait", "C"), ("baitcaster", "C") })
                trie.Add(key, value);

            // "bait" occurs in "spinnerbait", "bait" and "baitcaster". The value C is stored twice
            // but comes back once.
            Assert.Equal(new[] { "A", "C" }, trie.Retrieve("bait").OrderBy(v => v));
            Assert.Equal(new[] { "B" }, trie.Retrieve("ig"));
            // "j" is shorter than the minimum length of 2, so nothing is found even though "jig"
            // contains it.
            Assert.Empty(trie.Retrieve("j"));
            // "baitz" is a substring of no key.
            Assert.Empty(trie.Retrieve("baitz"));
            Assert.Equal(new[] { "A" }, trie.Retrieve("spinnerbait"));
        }

        [Fact]
        public void MoonPhase_EighthsOverlapByAQuarter()
        {
            // Null counts as a new moon. Both 0.02 and 0.99 are new moon, so that bucket wraps
            // around the 0/1 boundary.
            var cases = new (double? percent, Phase phase)[]
            {
                (null, Phase.NEW_MOON), (0.02, Phase.NEW_MOON), (0.99, Phase.NEW_MOON), (0.1, Phase.WAXING_CRESCENT),
                (0.25, Phase.FIRST_QUARTER), (0.4, Phase.WAXING_GIBBOUS), (0.5, Phase.FULL_MOON), (0.6, Phase.WANING_GIBBOUS),
                (0.77, Phase.THIRD_QUARTER), (0.9, Phase.WANING_CRESCENT),
            };
            Assert.All(cases, c => Assert.Equal(c.phase, MoonPhaseCalculator.MoonPhaseByPercentage(c.percent)));
            Assert.Equal("Last Qtr", MoonPhaseCalculator.PhaseName(Phase.THIRD_QUARTER));
        }

        [Fact]
        public void UnitsAndDirections_ReadTheirDisplayText()
        {
            Assert.Equal(new[] { "in", "#", "oz" }, new[] { TackleUnitOfMeasurement.Inches, TackleUnitOfMeasurement.Number, TackleUnitOfMeasurement.Ounces }.Select(u => u.GetDescription()));
            Assert.Equal("Rod Combos", PelraRio.Common.Models.Enums.GearType.RodCombos.GetDescription());
            Assert.Equal("Lures", PelraRio.Common.Models.Enums.GearType.Lures.GetDescription());
            // 0 gives N, 50 gives NE and 225 gives SW, while 350 wraps back to N.
            Assert.Equal(new[] { "N", "NE", "SW", "N" }, new[] { 0d, 50, 225, 350 }.Select(Utilities.DegreesToCardinal));
        }

        [Fact]
        public void Maps_GoogleOffersOnlyTheBaseMapsAndLayersMarkedForIt()
        {
            // Google offers exactly these two base maps, in this order.
            Assert.Equal(new[] { BaseMap.Satellite, BaseMap.Topographic }, MapService.SupportedBaseMaps(MapSdk.Google));
            Assert.True(MapService.SupportsBaseMap(MapSdk.Esri, BaseMap.NOAA));
            Assert.True(MapService.SupportsMapLayers(MapSdk.Google, new[] { MapLayer.Historical, MapLayer.Packs }));
            // One unsupported layer (Wind) makes the whole set unsupported.
            Assert.False(MapService.SupportsMapLayers(MapSdk.Google, new[] { MapLayer.Packs, MapLayer.Wind }));
            // An empty set of layers counts as supported.
            Assert.True(MapService.SupportsMapLayers(MapSdk.Google, new MapLayer[0]));
        }

        [Fact]
        public void ShareBadges_AwardEachUnearnedLevelUpToTheCount()
        {
            var zaldevan = new Brand { Id = 1, Name = "Zaldevan" };
            var vibe = new Brand { Id = 3, Name = "Vibe" };
            // Seven shares in total, two of them under brand 3.
            var stats = new ShareStatisticsModel { TotalCatchShares = 7, CatchSharesByBrand = new Dictionary<long, int> { [3] = 2 } };
            var earned = new[] { new UserBadge { Brand = zaldevan, Level = 1, Type = BadgeType.TotalSharedCatches, Earned = System.DateTimeOffset.Now } };

            // The thresholds are 1, 5 and 10, and level 1 of the total-shares badge is already
            // earned under brand 1.
            var results = new CatchSharesCheck().CheckForBadges(new List<int> { 1, 5, 10 }, new List<Brand> { vibe }, zaldevan, stats, earned);

            // A total of 7 reaches 5 but not 10, and level 1 is skipped because it is already
            // earned, giving (1, 5). Brand 3's two shares reach only level 1, giving (3, 1).
            Assert.Equal(new[] { (1, 5), (3, 1) }, results.Select(r => (r.Brand.Id, r.Level.Value)));
            // With no shares and no badges earned, no threshold is reached and nothing is awarded.
            Assert.Empty(new CatchSharesCheck().CheckForBadges(new List<int> { 1 }, new List<Brand> { vibe }, zaldevan,
                new ShareStatisticsModel { CatchSharesByBrand = new Dictionary<long, int>() }, new UserBadge[0]));
        }
    }
}
