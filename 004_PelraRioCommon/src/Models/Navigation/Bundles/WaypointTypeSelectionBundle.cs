using JalvoTro.Shared;
using System.Collections.Generic;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the WaypointTypeSelection View
    /// </summary>
    public class WaypointTypeSelectionBundle
    {
        public string PageTitle { get; }
        
        public WaypointType[] ExcludedTypes { get; }

        /// <summary>
        /// A null excludedTypes is allowed and becomes an empty array through SafeToArray rather
        /// than throwing.
        /// </summary>
        public WaypointTypeSelectionBundle(string pageTitle, IEnumerable<WaypointType> excludedTypes = null)
        {
            PageTitle = pageTitle;
            ExcludedTypes = excludedTypes.SafeToArray();
        }
    }
}
