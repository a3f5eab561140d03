/*
 * Builds domain sub-species from two local repositories by joining each sub-species row to its
 * species row on SpeciesId, and counts distinct sub-species across stored catches. The
 * repositories are resolved once, in the constructor. Every method returns a ServiceResult and
 * passes repository failure messages through.
 */
using System;
using System.Linq;
using System.Threading;
using PelraRio.Common.ServiceDefinition;
using DataCatch = PelraRio.LocalStorage.Models.Catch;
using DataSpecies = PelraRio.LocalStorage.Models.Species;
using DataSubSpecies = PelraRio.LocalStorage.Models.SubSpecies;
using SubSpecies = PelraRio.Domain.SubSpecies;
using PelraRio.LocalStorage.Repository;
using PelraRio.Domain;
using MvvmCross;
using PelraRio.Common.ServiceDefinition.Data;
using PelraRio.LocalStorage.Repository.Trips;

namespace PelraRio.Common.Services.Data
{
	public class SpeciesDataService : ISpeciesDataService
    {
		private readonly SpeciesRepository _speciesRepository;
		private readonly SubSpeciesRepository _subSpeciesRepository;
        private readonly ICatchRepository _catchRepository;

		public SpeciesDataService()
		{
			// Each ?? throw stops construction with an ArgumentNullException if the container
			// returns null, naming the missing repository as the parameter.
			_speciesRepository = Mvx.IoCProvider.Resolve<SpeciesRepository>() ?? throw new ArgumentNullException("SpeciesRepository");
			_subSpeciesRepository = Mvx.IoCProvider.Resolve<SubSpeciesRepository>() ?? throw new ArgumentNullException("SubSpeciesRepository");
			_catchRepository = Mvx.IoCProvider.Resolve<ICatchRepository>() ?? throw new ArgumentNullException("ICatchRepository");
		}

        /// <summary>
        /// Performs two lookups in order: the sub-species first, then its species by SpeciesId.
        /// Whichever lookup fails first supplies the failure message.
        /// </summary>
        public ServiceResult<SubSpecies> GetSubSpecies (int subSpeciesId)
		{
			// we need two models
			var subSpeciesResult = _subSpeciesRepository.GetSubSpecies(subSpeciesId);
			if (subSpeciesResult.Success)
			{
				var subSpecies = subSpeciesResult.Payload;
				var speciesResult = _speciesRepository.Get(subSpecies.SpeciesId);
				if (speciesResult.Success)
				{
					return ServiceResult<SubSpecies>.IsSuccess(subSpecies.ToDomain(speciesResult.Payload));
				}
				else
					return ServiceResult<Domain.SubSpecies>.IsFailure(speciesResult.FailureMessage);
			}
			else
				return ServiceResult<Domain.SubSpecies>.IsFailure(subSpeciesResult.FailureMessage);
		}

		public ServiceResult<SubSpecies[]> GetAllSubSpecies ()
		{
			var speciesResults = _speciesRepository.GetAllSpecies();
			if (speciesResults.Failure)
				return ServiceResult<SubSpecies[]>.IsFailure(speciesResults.FailureMessage);

			// ToDictionary throws ArgumentException if two species share an Id, and that exception
			// is not caught here.
			var speciesById = speciesResults.Payload.ToDictionary(s => s.Id, s => s);
			var subSpeciesResults = _subSpeciesRepository.GetAllSubSpecies();
			
			if (subSpeciesResults.Failure)
				return ServiceResult<Domain.SubSpecies[]>.IsFailure(subSpeciesResults.FailureMessage);

			// Sub-species whose species is absent are dropped without error. For example, with
			// species 1 and 2 stored, sub-species pointing at species 1 and 3 yield only the
			// first.
			var subSpeciesList = subSpeciesResults.Payload.Where(ss => speciesById.ContainsKey(ss.SpeciesId)).ToArray();
			return ServiceResult<Domain.SubSpecies[]>.IsSuccess(subSpeciesList.Select(ss => ss.ToDomain(speciesById[ss.SpeciesId])).ToArray());
		}

        public ServiceResult<int> GetSpeciesCountForTrip(long tripId, CancellationToken cancellationToken = default)
        {
            // The repository call is synchronous, so the token is checked only before and after
            // it. Cancellation throws OperationCanceledException rather than returning a failure.
            cancellationToken.ThrowIfCancellationRequested();
            var getCatchesServiceResult = _catchRepository.GetCatches((int)tripId);

            if (getCatchesServiceResult.Failure)
                return ServiceResult<int>.IsFailure(getCatchesServiceResult.FailureMessage);

            cancellationToken.ThrowIfCancellationRequested();
            // Counts distinct non-null SubSpeciesId values. For example, catches with sub-species
            // 5, 5, 7 and null give 2.
            return ServiceResult<int>.IsSuccess(getCatchesServiceResult.Payload
                                                                       .Where(c => c.SubSpeciesId != null)
                                                                       .Select(c => c.SubSpeciesId.Value)
                                                                       .Distinct()
                                                                       .Count());
        }

        /// <summary>
        /// Applies the same distinct count to every catch that GetCatchesWithSpecies returns, with
        /// no trip filter and no cancellation token.
        /// </summary>
        public ServiceResult<int> GetSpeciesCount()
        {
            var speciesResults = _catchRepository.GetCatchesWithSpecies();

            if (speciesResults.Failure)
                return ServiceResult<int>.IsFailure(speciesResults.FailureMessage);

            return ServiceResult<int>.IsSuccess(speciesResults.Payload
                                                              .Where(c => c.SubSpeciesId != null)
                                                              .Select(c => c.SubSpeciesId.Value)
                                                              .Distinct()
                                                              .Count());
        }
    }
}
