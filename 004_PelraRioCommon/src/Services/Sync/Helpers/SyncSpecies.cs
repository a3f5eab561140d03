/*
 * Two download-only sync helpers, one for species and one for sub-species. Each fetches the
 * records changed since the last sync from the API and copies their fields onto the local entity,
 * while the remaining sync flow comes from SyncDownBase.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using JalvoTro.Web.Api.Models.Species;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models;
using PelraRio.LocalStorage.Repository;

namespace PelraRio.Common.Services.Sync.Helpers
{
	public class SyncSpecies : SyncDownBase<SpeciesRepository, SpeciesModel, Species>
	{
		protected override async Task<ApiServiceResult<SpeciesModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
		{
			return await ApiService.GetNewOrUpdatedSpecies(lastSync, cancelToken);
		}

		protected override void MapToLocal(SpeciesModel model, Species local)
		{
			// The local primary key is taken straight from the server id, so local and server ids
			// are the same.
			local.Id = (int) model.Id;
			local.Name = model.Name;

			local.LastUpdated = model.LastUpdated.Ticks;
			local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

			local.Deleted = model.Deleted?.Ticks;
			// A null Deleted leaves both deletion fields null.
			local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
		}
	}

	public class SyncSubSpecies : SyncDownBase<SubSpeciesRepository, SubSpeciesModel, SubSpecies>
	{
		protected override async Task<ApiServiceResult<SubSpeciesModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
		{
			return await ApiService.GetNewOrUpdatedSubSpecies(lastSync, cancelToken);
		}

		protected override void MapToLocal(SubSpeciesModel model, SubSpecies local)
		{
			local.Id = (int) model.Id;
			local.Name = model.Name;
			// Because species keep their server ids locally, this points at the Species row with
			// the same id.
			local.SpeciesId = (int) model.SpeciesId;
			local.WaterType = model.WaterType;

			local.LastUpdated = model.LastUpdated.Ticks;
			local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

			local.Deleted = model.Deleted?.Ticks;
			local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
		}
	}
}
