/*
 * Supplies SyncDownBase with a fetch of brands that are new or updated since a given time, and a
 * mapping that copies each server brand model onto a local brand record.
 */
using JalvoTro.Web.Api.Models.Gear;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Repository.Gear;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Sync.Helpers.Gear
{
	public class SyncBrands : SyncDownBase<BrandRepository, BrandModel, Brand>
    {
        protected override Task<ApiServiceResult<BrandModel[]>> GetRemoteItems(DateTimeOffset lastSync, CancellationToken cancelToken) => ApiService.GetNewOrUpdatedBrands(lastSync, cancelToken);

        protected override void MapToLocal(BrandModel model, Brand local)
        {
            // Reading Id.Value throws if the model arrives without an id.
            local.Id = (int)model.Id.Value;
            // DateTimeOffset.Ticks counts the clock time and ignores the offset, so 10:00+02:00
            // and 10:00+00:00 give equal ticks; the text copy keeps the offset.
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();
            local.Name = model.Name;
            local.ImageUrl = model.ImageUrl;
            // When Deleted is null, both Deleted and DeletedDto are stored as null.
            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);
            local.Featured = model.Featured;
            local.LogoUrlWide = model.LogoUrlWide;
            local.LogoUrlSquare = model.LogoUrlSquare;
            local.BrandBackgroundColor = model.BrandBackgroundColor;
            local.BrandForegroundColor = model.BrandForegroundColor;
            local.BadgeBackgroundColor = model.BadgeBackgroundColor;
            local.BadgeForegroundColor = model.BadgeForegroundColor;
            local.WideImageOnWhiteUrl = model.WideImageOnWhiteUrl;
        }
    }
}
