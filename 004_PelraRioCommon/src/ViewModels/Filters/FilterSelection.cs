/*
 * Carries the filter choices into and back out of the filters screen. Every constructor argument
 * is optional, and a null member means that filter is not set.
 */
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.BodyOfWater;
using PelraRio.Common.ViewModels.Common;
using JalvoTro.Shared.Enums;

namespace PelraRio.Common.ViewModels.Filters
{
    public class FilterSelection
    {
        public PelraRio.Domain.Method Method { get; }
        public Permissions? Permissions { get; }
        public TripMode? TripMode { get; }
        /// <summary>
        /// This is the only member with a public setter, so the array can be swapped after
        /// construction.
        /// </summary>
        public ProfileImageViewModel[] ProfileImageViewModels { get; set; }
        public BodyOfWaterItemModel SelectedBodyOfWater { get; }

        public FilterSelection(PelraRio.Domain.Method method = null, Permissions? permissions = null, TripMode? tripMode = null, ProfileImageViewModel[] profileImageViewModels = null, BodyOfWaterItemModel selectedBodyOfWater = null)
        {
            Method = method;
            Permissions = permissions;
            TripMode = tripMode;
            ProfileImageViewModels = profileImageViewModels;
            SelectedBodyOfWater = selectedBodyOfWater;
        }
    }
}
