/*
 * Typed data access for one kind of user gear, constrained to UserGear subclasses. It builds an
 * item from a shared API model, and fetches, deletes or gets statistics by user gear id.
 */
using JalvoTro.Web.Api.Models.UserGear.Shared;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public interface IUserGearDataService<T> where T : PelraRio.Domain.UserGear.UserGear
    {
        ServiceResult<T> GetItemForApiModel(SharedUserGearModel t);
        ServiceResult DeleteUserGear(int userGearId);
        ServiceResult<T> Get(int userGearId);
        ServiceResult<UserGearStatistics> Statistics(int userGearId);
    }
}
