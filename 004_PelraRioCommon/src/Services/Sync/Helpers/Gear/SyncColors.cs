/*
 * Fetches colors that are new or changed since the last sync and copies each remote color onto a
 * local Color row; the generic base class runs the sync and calls these overrides to fetch and to
 * map.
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
    public class SyncColors : SyncDownBase<ColorRepository, ColorModel, Color>
    {
        protected override Task<ApiServiceResult<ColorModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedColors(lastSync, cancelToken);
        }

        protected override void MapToLocal(ColorModel model, Color local)
        {
            local.Id = (int)model.Id!.Value;
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

            local.Name = model.Name;
            local.Hex = model.Hex;

            // When the color is not deleted, Deleted and DeletedDto both stay null; the text form
            // uses the invariant culture so it does not vary with the device's locale.
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
        }
    }
}
