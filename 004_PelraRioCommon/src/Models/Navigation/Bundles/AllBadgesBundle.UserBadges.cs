using System.Collections.Generic;
using PelraRio.Domain;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    public partial class AllBadgesBundle
    {
        /// <summary>
        /// The badges to list.
        /// </summary>
        public IEnumerable<UserBadge> UserBadges { get; private set; }
    }
}
