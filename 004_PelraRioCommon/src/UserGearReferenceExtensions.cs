/*
 * Maps a gear reference between its domain and storage forms by copying Id and Type. Both
 * directions throw a MappingException when Id is zero.
 */
using PelraRio.Common.ServiceDefinition;
using PelraRio.LocalStorage.Models.UserGear;

namespace PelraRio.Common
{
    public static class UserGearReferenceExtensions
    {
        public static UserGearReference ToData(this Domain.UserGear.UserGearReference domain)
        {
            // The check runs before anything is built, so a zero id never produces a partial
            // object.
            if (domain.Id == 0) throw new MappingException("The Id can never be zero.  Ids start at one!");
            var data = new UserGearReference()
            {
                Id = domain.Id,
                Type = domain.Type,
            };
            return data;
        }

        public static Domain.UserGear.UserGearReference ToDomain(this UserGearReference data)
        {
            if (data.Id == 0) throw new MappingException("The Id can never be 0. Ids start at 1!");
            var domain = new Domain.UserGear.UserGearReference()
            {
                Id = data.Id,
                Type = data.Type,
            };
            return domain;
        }
    }
}
