/*
 * Opens the details screen for a waypoint and picks the view model by waypoint type: catch
 * details, gear-change details, or the default view for any other type. Navigate stores the
 * waypoint in a field that each call overwrites, and the private helpers read it. For a catch
 * waypoint, the linked catch is loaded, or a new one is created and saved when none exists. A
 * failed load or save is logged and returns a completed task with a null result instead of
 * navigating.
 */
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Navigation;

namespace PelraRio.Common.Adapters
{
    public class WaypointDetailsNavigationAdapter
    {
        /// <summary>
        /// Both services are resolved from the MvvmCross IoC container when the adapter is
        /// constructed, so they must be registered before then.
        /// </summary>
        private readonly ICatchDataService _catchDataService = Mvx.IoCProvider.Resolve<ICatchDataService>();
        private readonly IMvxNavigationService _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        // For waypoint showing which VM to navigate to
        private Waypoint _waypoint;
        
        public Task<WaypointDetailsNavigationResult> Navigate(Waypoint waypoint)
        {
            _waypoint = waypoint;
            
            switch (waypoint.WaypointType)
            {
                case WaypointType.Catch:
                    return NavigateForCatch();
                case WaypointType.GearChange:
                    return NavigateToTackleChange();
                default:
                    return NavigateToDefault();
            }
        }

        private Task<WaypointDetailsNavigationResult> NavigateToDefault()
        {
            var bundle = new WaypointDetailsBundle(_waypoint, false);
            return _navigationService.Navigate<DefaultWaypointDetailsViewModel, WaypointDetailsBundle, WaypointDetailsNavigationResult>(bundle);
        }

        private Task<WaypointDetailsNavigationResult> NavigateToTackleChange()
        {
            var bundle = new WaypointDetailsBundle(_waypoint, false);
            return _navigationService.Navigate<GearChangeDetailsViewModel, WaypointDetailsBundle, WaypointDetailsNavigationResult>(bundle);
        }

        private Task<WaypointDetailsNavigationResult> NavigateForCatch()
        {
            var result = _catchDataService.GetCatchByWaypointId(_waypoint.Id.Value);

            // A failed lookup ends the flow with a null result rather than an exception, so
            // callers must handle null.
            if (result.Failure)
            {
                LoggingService.LogServiceResult(result, $"Failed to load catch associated with waypoint. Waypoint ID [{_waypoint.Id.Value}]");
                return Task.FromResult<WaypointDetailsNavigationResult>(null);
            }

            var payload = result.Payload;
            // A successful lookup with no payload means the waypoint has no catch record yet. A
            // new catch linked to the waypoint is saved so the details screen has one to show.
            if (payload == null)
            {
                var @catch = new Catch { WaypointId = _waypoint.Id.Value };

                var saveResult = _catchDataService.SaveCatch(@catch, _waypoint);
                if (saveResult.Failure)
                {
                    LoggingService.LogServiceResult(saveResult, "Failed to create new catch for catchless catch waypoint on navigation");
                    return Task.FromResult<WaypointDetailsNavigationResult>(null);
                }

                payload = @catch;
            }

            var bundle = new CatchWaypointDetailsBundle(_waypoint, payload);
            // The catch bundle is passed as a WaypointDetailsBundle, the same parameter type the
            // other two view models take.
            return _navigationService.Navigate<CatchDetailsViewModel, WaypointDetailsBundle, WaypointDetailsNavigationResult>(bundle);
        }
    }
}
