using System.Threading;
using PelraRio.Domain;
using PelraRio.Domain.Gear;

namespace PelraRio.Common.ServiceDefinition.Data
{
    // This service provides a centralized location to get and store certain attributes of a Species.
    public interface ISpeciesDataService
    {
        ServiceResult<SubSpecies> GetSubSpecies(int subSpeciesId); 

        ServiceResult<SubSpecies[]> GetAllSubSpecies();

        /// <summary>
        /// Only the per-trip count can be cancelled. Both counts return a ServiceResult, so check
        /// for failure before reading the payload.
        /// </summary>
        ServiceResult<int> GetSpeciesCountForTrip(long tripId, CancellationToken cancellationToken);
        ServiceResult<int> GetSpeciesCount();
    }
}
