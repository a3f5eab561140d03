/*
 * Loads the "All" feed tab. The base call first refreshes the network flag, and only when the
 * device reports internet access does it load the feed with the All filter and then the public
 * live ribbon, one after the other.
 */
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using Xamarin.Essentials;

namespace PelraRio.Common.ViewModels.Feed
{
    public class AllTabViewModel:BaseTabViewModel
    {
        public override EmptyProfileStateViewModel NoFeedDataViewModel { get; }

        public override async Task LoadData()
        {
            await base.LoadData();
            if (HasNetworkAccess)
            {
                await FeedViewModel.LoadData(FeedControlsGroupViewModel.FeedTypeEnum.All);
                await LiveRibbonViewModel.LoadData(Permissions.Public);
            }
        }
    }
}
