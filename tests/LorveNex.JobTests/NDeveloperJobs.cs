using System.Threading.Tasks;
using MvvmCross;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.Settings;
using Xunit;

namespace LorveNex.JobTests
{
    public class DeveloperJobs : JobTestBase
    {
        [Fact]
        public async Task N1_TestingSettingsClearBadges()
        {
            await SignUpNewAngler("tester");
            await Do("set BottomNavBar.SelectedTabIndex 4", "tap SettingsCommand");

            await TapRow("Testing");
            Current<TestingSettingsViewModel>();
            await TapRow("Clear Badges");

            Assert.Equal("Badges cleared successfully", DialogMessage());
            Assert.Empty(Mvx.IoCProvider.Resolve<UserBadgeDataService>().GetAllBadges().Payload);
        }
    }
}
