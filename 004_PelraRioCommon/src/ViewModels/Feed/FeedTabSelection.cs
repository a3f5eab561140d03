/*
 * Which feed tab is selected: All, Friends or Explore. All is the first member, so it is the
 * default value.
 */
using PelraRio.Common.Models.Domain;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.Friends;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Badges;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Feed
{
    public enum FeedTabSelection
    {
        All,
        Friends,
        Explore
    }
}
