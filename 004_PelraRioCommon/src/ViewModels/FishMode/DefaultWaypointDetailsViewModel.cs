/*
 * Details screen for a plain waypoint with no catch attached. Deleting goes straight to the
 * waypoint service, while editing only flags a type change and closes so the caller can handle it.
 * Closing saves edited notes and pin state unless the waypoint was deleted, then returns both
 * flags to the caller.
 */
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Models.Navigation.Results;
using System.Threading.Tasks;
using PelraRio.Domain;

namespace PelraRio.Common.ViewModels.FishMode
{
    public class DefaultWaypointDetailsViewModel : BaseWaypointDetailsViewModel
    {
        protected override ServiceResult DeleteItem() => WaypointDataService.DeleteWaypoint(Waypoint);

        protected override async Task EditItem()
        {
            IsEditTypeRequested = true;
            await CloseAsync();
        }

        protected override string EditItemTitle => "Edit Waypoint Type";

        protected override async Task CloseAsync()
        {
            if (UserEditedDetails && !WasDeleted)
            {
                if (await AlertIfNotesTooLong())
                {
                    return;
                }

                Waypoint.Notes = Notes?.Trim();
                Waypoint.Pinned = IsPinnedToMap;

                // Sample waypoints take the edited values in memory but are never written to
                // storage.
                if (!IsSampleWaypoint)
                {
                    var saveResult = WaypointDataService.SaveWaypoint(Waypoint);
                    if (saveResult.Failure)
                    {
                        InvokeShowMessage("Failed to save waypoint", saveResult.FailureMessage);
                        return;
                    }
                }
            }

            var result = new WaypointDetailsNavigationResult(IsEditTypeRequested, WasDeleted);
            await NavigationService.Close(this, result);
        }
    }
}
