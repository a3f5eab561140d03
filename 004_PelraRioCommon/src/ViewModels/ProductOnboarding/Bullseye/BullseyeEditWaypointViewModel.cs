/*
 * Onboarding page that teaches waypoint editing by opening the real waypoint details screen on a
 * sample waypoint. The command builds a pinned sample of the honey-hole type, owned by the current
 * user and flagged with isSampleWaypoint. It then waits for that screen to return, pauses half a
 * second and advances to the next queued page.
 */
using System;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Domain;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Bullseye
{
    public class BullseyeEditWaypointViewModel : BaseContentViewModel
    {
        public override string HeaderText => "Customize.";
        public override string DetailsText => $"To edit your waypoint, simply tap on the\nwaypoint to see the details.";
        public override bool ShowCallToActionButton => false;

        public IMvxAsyncCommand EditWaypointCommand => new MvxAsyncCommand(async () =>
        {
            // Awaiting this call holds the onboarding flow until the details screen returns.
            var result = await ShowViewModelForResult<DefaultWaypointDetailsViewModel, WaypointDetailsBundle, WaypointDetailsNavigationResult>(
                new WaypointDetailsBundle(new Waypoint
                {
                    WaypointType = WaypointType.HoneyHole,
                    Latitude = -40.449676m,
                    Longitude = -80.0216645m,
                    Timestamp = DateTimeOffset.Now,
                    Notes = "Interesting structure!",
                    WaypointSource = (int)WaypointSource.Bullseye,
                    OwnerId = LoginManager.UserId,
                    Pinned = true
                }, isSampleWaypoint: true)
            );
            
            await Task.Delay(500);
            await NavigateToNextPage();        
        });
    }
}
