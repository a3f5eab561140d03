using PelraRio.Domain.UserGear;
using JalvoTro.Web.Api.Models.UserGear.Shared;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the SharedGear View
    /// </summary>
    public class SharedGearDetailsBundle<T> where T : UserGear
    {
        /// <summary>
        /// Refer to <see cref="UserGear"/>
        /// </summary>
        public T UserGearItem { get; private set; }
        /// <summary>
        /// Refer to <see cref="UserGearStatisticsModel"/>
        /// </summary>
        public UserGearStatisticsModel Statistics { get; private set; }

        /// <summary>
        /// T is restricted to UserGear subtypes, so the screen gets the concrete gear type without
        /// casting.
        /// </summary>
        public SharedGearDetailsBundle(T userGearItem, UserGearStatisticsModel statistics)
        {
            UserGearItem = userGearItem;
            Statistics = statistics;
        }
    }
}
