/*
 * Catch storage operations that return ServiceResult values. Saving and deleting take the catch's
 * waypoint as well. WaypointDetailsNavigationAdapter treats a successful GetCatchByWaypointId with
 * a null payload as meaning there is no catch yet.
 */
using System.Threading.Tasks;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Services.Api;
using PelraRio.Domain;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ServiceDefinition.Data
{
    public interface ICatchDataService
    {
        ServiceResult SaveCatch(Catch @catch, Waypoint waypoint);
        ServiceResult DeleteCatch(Catch @catch, Waypoint waypoint);
        ServiceResult<Catch> GetCatch(int catchId);
        ServiceResult<Catch> GetCatchByWaypointId(int waypointId);
        ServiceResult<Catch[]> GetCatches(int tripId);
        Task<ServiceResult<string>> GetShareLinkForCatchWaypoint(Waypoint waypoint);
    }
}
