using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the AddGear/EditGear View
    /// </summary>
    public class GearBundle
    {
        /// <summary>
        /// Navigate to UserGear component
        /// </summary>
        public bool NavigateToUserGear { get; private set; }

        /// <summary>
        /// Refer to <see cref="GearTabs"/>
        /// </summary>
        public int InitialUserGearTab { get; private set; }

        /// <summary>
        /// The tab is a plain int, so it must match an index that the GearTabs enum defines.
        /// </summary>
        public GearBundle(bool navigateToUserGear, int initialUserGearTab)
        {
            NavigateToUserGear = navigateToUserGear;
            InitialUserGearTab = initialUserGearTab;
        }
    }
}
