/*
 * Represents one friend row in a friends list, holding the catch, trip and friend counts from a
 * ProfileModel's statistics. SecondaryLabel joins the display name with the count that matches the
 * current sort. Setting FriendsSort stores the new sort and raises a change for SecondaryLabel so
 * bound views refresh. SelectedCommand toggles IsSelected when the row is in fishing-with mode;
 * otherwise it opens the profile through the base ViewProfile.
 */
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.ViewModels.Friends;
using MvvmCross.Commands;
using System;

namespace PelraRio.Common.ViewModels.Profile.Friends
{
    public class FriendItemViewModel : AnglerItemViewModel
    {
        /// <summary>
        /// Starts as Catches, so the label shows the catch count until a sort is assigned.
        /// </summary>
        FriendsViewModel.FriendsSort _friendsSort = FriendsViewModel.FriendsSort.Catches;
        private bool _isSelected;

        public string SecondaryLabel
        {
            get
            {
                // With ShowStats false, no count is appended whatever the sort.
                if (ShowStats)
                {
                    var profileLabel = "";
                    // Catches and default share one branch. For example, Catches 1 gives "Name  •
                    // 1 Catch" and Catches 3 gives "Name  •  3 Catches". Name sort adds nothing.
                    switch(_friendsSort)
                    {
                        case FriendsViewModel.FriendsSort.Catches:
                        default:
                            profileLabel = $"  •  {Catches} Catch{(Catches == 1 ? "" : "es")}";
                            break;

                        case FriendsViewModel.FriendsSort.Trips:
                            profileLabel = $"  •  {Trips} Trip{(Trips == 1 ? "" : "s")}";
                            break;

                        case FriendsViewModel.FriendsSort.Friends:
                            profileLabel = $"  •  {Friends} Friend{(Friends == 1 ? "" : "s")}";
                            break;

                        case FriendsViewModel.FriendsSort.Name:
                            profileLabel = string.Empty;
                            break;
                    }
                    return $"{DisplayName}{profileLabel}";
                }
                else
                    return DisplayName;
            }
        }
        public int Catches { get; }
        public int Trips { get; }
        public int Friends { get; }
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        public bool ShowStats { get; private set; }
        public bool IsFishingWith { get; private set; }
        public bool AllowSelection { get; private set; }

        /// <summary>
        /// Write-only. SecondaryLabel is computed on each read and has no setter of its own, so its
        /// change notification is raised here.
        /// </summary>
        public FriendsViewModel.FriendsSort FriendsSort
        {
            set
            {
                _friendsSort = value;
                this.RaisePropertyChanged(nameof(SecondaryLabel));
            }
        }

        public FriendItemViewModel(ProfileModel friend,
                                   bool showStats,
                                   bool allowSelection,
                                   bool isFishingWith) : base(friend, ProfileImageType.ShowMinimal)
        {
            // friend.Statistics must be non-null, or the constructor throws.
            Catches = friend.Statistics.Catches;
            Trips = friend.Statistics.Trips;
            Friends = friend.Statistics.Friends;
            ShowStats = showStats;
            AllowSelection = allowSelection;
            IsFishingWith = isFishingWith;
        }

        /// <summary>
        /// A new command instance is built on each read of the property.
        /// </summary>
        public MvxAsyncCommand SelectedCommand => new MvxAsyncCommand(async () =>
        {
            if(IsFishingWith)
            {
                IsSelected = !IsSelected;
            }
            else
            {
                await ViewProfile();
            }
        });
    }
}
