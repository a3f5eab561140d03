using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.Purchasing;
using Xunit;

namespace LorveNex.JobTests
{
    /// <summary>H. The map's base map and overlay layers, behind the subscription check.</summary>
    public class MapJobs : JobTestBase
    {
        [Fact]
        public async Task H1_PremiumLayersStayLockedWithoutASubscription()
        {
            await SignUpNewAngler("layers");
            await Do("location 35.05 -85.31", "set BottomNavBar.SelectedTabIndex 0");
            await OpenMapTab();
            await Do("tap MapStyleCommand");
            await WaitFor<MapLayersViewModel>();

            var layers = Current<MapLayersViewModel>();
            var historical = layers.MapLayersItems.Single(i => i.MapLayer == MapLayer.Historical);
            var premium = layers.MapLayersItems.Where(i => i.MapLayer.GetPremiumData().RequiredSubscriptions != MapSubscription.None).ToList();
            Assert.True(historical.FeatureIsAvailable);
            Assert.NotEmpty(premium);
            Assert.All(premium, i => Assert.False(i.FeatureIsAvailable)); // the billing stand-in answers unpaid

            // Each row shows its layer's name; tapping a locked one does not switch it on: the premium upsell opens instead.
            var shown = App.Screen();
            Assert.All(layers.MapLayersItems, i => Assert.Contains("] " + i.Name + "\n", shown));
            var locked = premium.First();
            await Do($"tap #{Row("] " + locked.Name)}");
            await WaitFor<UpsellWebViewViewModel>();
            Assert.False(locked.IsSelected);
            Current<UpsellWebViewViewModel>();
        }
    }
}
