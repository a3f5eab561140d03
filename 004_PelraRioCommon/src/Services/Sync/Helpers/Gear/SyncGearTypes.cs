/*
 * Fetches gear types that are new or changed since the last sync and maps each onto a local
 * GearType row that holds only the name, timestamps and deletion state; the generic base class
 * runs the sync and calls these overrides.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Repository.Gear;
using JalvoTro.Web.Api.Models.Gear;

namespace PelraRio.Common.Services.Sync.Helpers.Gear
{
    public class SyncGearTypes : SyncDownBase<GearTypeRepository, GearTypeModel, GearType>
    {
        protected override Task<ApiServiceResult<GearTypeModel[]>> GetRemoteItems(DateTimeOffset lastSync,
            CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedGearTypes(lastSync, cancelToken);
        }

        protected override void MapToLocal(GearTypeModel model, GearType local)
        {
            local.Id = (int)model.Id!.Value;
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

            local.Name = model.Name;

            // A null Deleted leaves both deletion fields null; otherwise the ticks and the
            // invariant-culture text record the same moment.
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
        }
    }
}
