using System.Linq;
using JalvoTro.Shared.Enums;
using MvvmCross;
using PelraRio.LocalStorage.Repository.Gear;

namespace PelraRio.Common.Services.Data.Gear
{
    public abstract class GearCategoryDataServiceBase
    {
        protected readonly GearCategoryRepository _repository = Mvx.IoCProvider.Resolve<GearCategoryRepository>();

        protected GearCategoryDataServiceBase()
        {
        }

        public ServiceResult<Domain.Gear.GearCategory[]> GetAllNotDeleted(GearType gearType)
        {
            // The repository takes the gear type as a long, so the enum value is cast.
            var categoriesResult = _repository.GetCategoriesForTypeNotDeleted((long)gearType);
            if (categoriesResult.Failure)
            {
                return ServiceResult<Domain.Gear.GearCategory[]>.IsFailure(categoriesResult.FailureMessage);
            }

            return ServiceResult<Domain.Gear.GearCategory[]>.IsSuccess(categoriesResult.Payload.Select(bc => bc.ToDomain()).ToArray());
        }
    }
}
