using System.Threading.Tasks;
using PelraRio.Common.Services.Sync.Helpers.Gear.UserGear;
using MvvmCross;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    /// <summary>
    /// Lets an onboarding step wait until the user's gear is on the server before it goes on.
    /// </summary>
    public static class GearSyncStatusHelper
    {
        /// <summary>
        /// Uploads any user gear and rigs not yet on the server; rigs go after the gear they name.
        /// </summary>
        public static async Task EnsureAllGearSynced()
        {
            await Mvx.IoCProvider.Resolve<SyncUserGear>().Upload();
            await Mvx.IoCProvider.Resolve<SyncUserRigs>().Upload();
        }
    }
}
