/*
 * Syncs gear items down from the API and, unlike the other gear syncs, also writes each item's
 * key/value properties to a separate repository. The generic base class fetches and maps items
 * through the overrides here. InsertProperties takes the local items in missingLocal together with
 * all fetched models, while UpdateProperties takes one item id and its remote model; both build
 * property rows through MapPropertiesToLocal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models.Gear;
using PelraRio.LocalStorage.Repository.Gear;
using JalvoTro.Web.Api.Models.Gear;
using MvvmCross;

namespace PelraRio.Common.Services.Sync.Helpers.Gear
{
    public class SyncGearItems : SyncDownBase<GearItemRepository, GearItemModel, GearItem>
    {
        private readonly GearItemPropertyRepository _gearItemPropertyRepository;

        public SyncGearItems()
        {
            // The property repository must be registered in the MvvmCross container before this
            // class is built; a null result throws here at construction, not later during a sync.
            _gearItemPropertyRepository = Mvx.IoCProvider.Resolve<GearItemPropertyRepository>() ??
                                          throw new ArgumentNullException(nameof(GearItemPropertyRepository));
        }

        protected override Task<ApiServiceResult<GearItemModel[]>> GetRemoteItems(DateTimeOffset lastSync,
            CancellationToken cancelToken)
        {
            return ApiService.GetNewOrUpdatedGearItems(lastSync, cancelToken);
        }

        protected override void MapToLocal(GearItemModel model, GearItem local)
        {
            local.Id = (int)model.Id!.Value;
            local.LastUpdated = model.LastUpdated.Ticks;
            local.LastUpdatedDto = model.LastUpdated.ToStringWithMs();

            local.ColorName = model.ColorName;

            local.Deleted = model.Deleted?.Ticks;
            local.DeletedDto = model.Deleted?.ToString(CultureInfo.InvariantCulture);

            local.GearFamilyId = model.GearFamilyId;

            local.ImageUrl = model.ImageUrl;
            local.Upc = model.UPC;
        }

        protected override ServiceResult InsertProperties(GearItem[] missingLocal, GearItemModel[] items)
        {
            var propertyModelsToInsert = new List<GearItemPropertyValue>();

            foreach (var item in missingLocal)
            {
                // Single throws if items holds no model with this Id or more than one. For
                // example, three items with two properties each add six rows, all written by the
                // single Insert call below.
                propertyModelsToInsert.AddRange(MapPropertiesToLocal(item.Id,
                    items.Single(l => l.Id == item.Id)));
            }

            var result = _gearItemPropertyRepository.Insert(propertyModelsToInsert);
            // A failed insert is returned as a failed ServiceResult that wraps the repository's
            // result.
            if (result.Failure)
                return ServiceResult.IsFailure(result);

            return ServiceResult.IsSuccess();
        }

        protected override ServiceResult UpdateProperties(long gearItemId, GearItemModel remote)
        {
            // while a filter passed to Replace would have been nice, it is much
            // easier to do it in code
            var remoteProperties = MapPropertiesToLocal(gearItemId, remote);

            // we always replace, because even if the number of local
            // and remote props are the same, the remote could have different
            // keys/values than what we have locally
            var result = _gearItemPropertyRepository.Replace(gearItemId, remoteProperties);
            if (result.Failure)
                return ServiceResult.IsFailure(result);

            return ServiceResult.IsSuccess();
        }

        /// <summary>
        /// Builds one GearItemPropertyValue for each entry in Properties, each tagged with
        /// gearItemId; an empty Properties gives an empty array, so nothing is inserted and a
        /// replace is given no rows.
        /// </summary>
        private GearItemPropertyValue[] MapPropertiesToLocal(long gearItemId, GearItemModel gearItemModel)
        {
            return gearItemModel.Properties.Select(m => new GearItemPropertyValue
            {
                GearItemId = gearItemId,
                Key = m.Key,
                Value = m.Value
            }).ToArray();
        }
    }
}
