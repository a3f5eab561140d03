/*
 * Fetches gear categories that are new or changed since the last sync and maps each onto a local
 * GearCategory row, keeping its link to a gear type; the generic base class runs the sync and
 * calls these overrides.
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
    public class SyncGearCategories : SyncDownBase<GearCategoryRepository, GearCategoryModel, GearCategory>
    {
        protected override Task<ApiServiceResult<GearCategoryModel[]>> GetRemoteItems(DateTimeOffset lastSync,
            CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedGearCategories(lastSync, cancelToken);
        }

        protected override void MapToLocal(GearCategoryModel model, GearCategory local)
        {
            // Id must be set on the remote model, since Value on a null Id throws; the timestamp
            // is kept both as ticks and as text.
            local.Id = (int)model.Id!.Value;
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

            local.Name = model.Name;
            local.GearTypeId = model.GearTypeId;

            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
        }
    }
}
