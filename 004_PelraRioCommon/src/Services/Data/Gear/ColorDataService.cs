/*
 * Turns color records from the local color repository into domain colors, either the whole set
 * through GetAll or one by id through Get, passing repository failures back inside a
 * ServiceResult.
 */
using System.Linq;
using PelraRio.Common.Extensions;
using PelraRio.LocalStorage.Repository.Gear;
using MvvmCross;
using PelraRio.LocalStorage.Models.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public static class ColorDataExtensions
    {
        public static Domain.Gear.Color ToDomain(this Color data)
        {
            // A null record maps to null rather than throwing, so GetAll yields a null entry for
            // any null element in the repository payload.
            if (data == null)
            {
                return null;
            }

            // Deleted and LastUpdated go through the shared date extensions; LastUpdated is built
            // from both the LastUpdated and LastUpdatedDto fields of the record.
            var domain = new Domain.Gear.Color
            {
                Id = data.Id,
                Deleted = data.DeletedDto.ToNullableDto(),
                LastUpdated = data.LastUpdated.ToDtoWithOffsetFromDto(data.LastUpdatedDto),

                Name = data.Name,
                Hex = data.Hex,
            };

            return domain;
        }
    }

    public class ColorDataService
    {
        private readonly ColorRepository _colorRepository = Mvx.IoCProvider.Resolve<ColorRepository>();

        public ColorDataService()
        {
        }

        public ServiceResult<Domain.Gear.Color[]> GetAll()
        {
            ServiceResult<Color[]> all = _colorRepository.GetAll();
            if (all.Failure)
            {
                return ServiceResult<Domain.Gear.Color[]>.IsFailure(all);
            }

            Domain.Gear.Color[] domains = all.Payload.Select(c => c.ToDomain()).ToArray();

            return ServiceResult<Domain.Gear.Color[]>.IsSuccess(domains);
        }

        public ServiceResult<Domain.Gear.Color> Get(int id)
        {
            ServiceResult<Color> color = _colorRepository.Get(id);
            if (color.Failure)
            {
                return ServiceResult<Domain.Gear.Color>.IsFailure(color);
            }

            return ServiceResult<Domain.Gear.Color>.IsSuccess(color.Payload.ToDomain());
        }
    }
}
