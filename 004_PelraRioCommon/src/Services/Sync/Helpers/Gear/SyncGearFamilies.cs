/*
 * Fetches gear families that are new or changed since the last sync and maps each onto a local
 * GearFamily row, copying its links to brand, type and category along with its image and shop
 * addresses; the generic base class runs the sync and calls these overrides.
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
    public class SyncGearFamilies : SyncDownBase<GearFamilyRepository, GearFamilyModel, GearFamily>
    {
        protected override Task<ApiServiceResult<GearFamilyModel[]>> GetRemoteItems(DateTimeOffset lastSync,
            CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedGearFamilies(lastSync, cancelToken);
        }

        protected override void MapToLocal(GearFamilyModel model, GearFamily local)
        {
            local.Id = (int)model.Id!.Value;
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

            local.ImageUrl = model.ImageUrl;
            local.ShopUrl = model.ShopUrl;

            local.Name = model.Name;
            local.BrandId = model.BrandId;
            local.GearTypeId = model.GearTypeId;
            local.GearCategoryId = model.GearCategoryId;

            // A null Deleted leaves both deletion fields null, so the family is stored as not
            // deleted.
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);

            // Discontinued is stored only as invariant-culture text, with no ticks field, and
            // stays null when the family is not discontinued.
            local.DiscontinuedDto = model.Discontinued?.ToString(CultureInfo.InvariantCulture);
            local.ConnectedDeviceType = model.ConnectedDeviceType;
        }
    }
}
