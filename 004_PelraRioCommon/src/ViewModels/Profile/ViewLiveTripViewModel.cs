/*
 * Double-width grid cell exposing the live-trip command of the OtherUserProfileViewModel it was
 * built with. The command is read on every access, so it reflects whatever that profile currently
 * holds.
 */
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Profile
{
    public class ViewLiveTripViewModel : MvxViewModel, IMixedGridItemViewModel
    {
        public bool DoubleWide => true;

        private OtherUserProfileViewModel _profileViewModel;

        public IMvxAsyncCommand ViewLiveTripCommand => _profileViewModel.ViewLiveTripCommand;

        public ViewLiveTripViewModel(OtherUserProfileViewModel profileViewModel)
        {
            _profileViewModel = profileViewModel;
        }
    }
}
