namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the UserGear View
    /// </summary>
    public class UserGearBundle
    {
        /// <summary>
        /// Tells the page which tab we want to be on when
        /// it opens
        /// </summary>
        public int? InitialSubTab { get; private set; }

        /// <summary>
        /// Refer to <see cref="LaunchAddGear"/>
        /// </summary>
        public bool LaunchAddGear { get; private set; }

        /// <summary>
        /// A null tab leaves the screen on its default tab; LaunchAddGear opens add gear straight
        /// away.
        /// </summary>
        public UserGearBundle(int? initialSubTab, bool launchAddGear)
        {
            InitialSubTab = initialSubTab;
            LaunchAddGear = launchAddGear;
        }
    }
}
