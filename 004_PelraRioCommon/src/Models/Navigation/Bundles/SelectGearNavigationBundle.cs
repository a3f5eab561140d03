namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data object used for the SelectGear to handle whether the user is
    /// switching out for new gear or selecting gear where gear was not 
    /// previously selected
    /// </summary>
    public class SelectGearNavigationBundle
    {
        /// <summary>
        /// Refer to <see cref="UserGear.Id"/>
        /// </summary>
        public long? UserRigId { get; private set; }
        /// <summary>
        /// Refer to <see cref="UserGear.Id"/>
        /// </summary>
        public long? UserLureId { get; private set; }
        /// <summary>
        /// Refer to <see cref="UserGear.Id"/>
        /// </summary>
        public long? UserBaitId { get; private set; }
        /// <summary>
        /// Refer to <see cref="UserGear.Id"/>
        /// </summary>
        public long? UserFlyId { get; private set; }

        /// <summary>
        /// Each id is nullable: null means that slot had no gear, so the picker selects new gear
        /// instead of replacing existing gear.
        /// </summary>
        public SelectGearNavigationBundle(
            long? userRigId,
            long? userLureId,
            long? userBaitId,
            long? userFlyId)
        {
            UserRigId = userRigId;
            UserLureId = userLureId;
            UserBaitId = userBaitId;
            UserFlyId = userFlyId;
        }
    }
}
