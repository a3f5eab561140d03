/*
 * Selectable list item for a trip's Permissions value. It maps the value to a display name and an
 * icon name in the constructor. ItemNameOnView, IsSelected and ImageHeight raise change
 * notifications. The filter command is kept read-only once it is set.
 */
using System;
using JalvoTro.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Common
{
    public class TripPrivacyItemViewModel : MvxViewModel
    {
        public Permissions TripPrivacyMode { get; private set; }
        public string TripPrivacyName { get; private set; }
        public string ImageName { get; private set; }
        public string Title { get; private set; }

        private string _itemNameOnView;
        public string ItemNameOnView
        {
            get { return _itemNameOnView; }
            set { SetProperty(ref _itemNameOnView, value); }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        private double _imageHeight;
        public double ImageHeight
        {
            get { return _imageHeight; }
            set { SetProperty(ref _imageHeight, value); }
        }

        public IMvxCommand<TripPrivacyItemViewModel> FilterSelectedCommand { get; }

        public TripPrivacyItemViewModel(Permissions tripPrivacyMode, IMvxCommand<TripPrivacyItemViewModel> filterSelectedCommand = null)
        {
            TripPrivacyMode = tripPrivacyMode;
            // When no command is passed, FilterSelectedCommand stays null.
            if (filterSelectedCommand != null)
            {
                FilterSelectedCommand = filterSelectedCommand;
            }

            // Only FriendsOnly, Private and Public are mapped; any other value throws
            // ArgumentException. These icon names have no .png extension, unlike the sibling item
            // view models.
            switch (TripPrivacyMode)
            {
                case Permissions.FriendsOnly:
                    TripPrivacyName = "Friends Only";
                    ImageName = "user-friends";
                    break;
                case Permissions.Private:
                    TripPrivacyName = "Only Me";
                    ImageName = "lock";
                    break;
                case Permissions.Public:
                    ImageName = "globe-americas";
                    TripPrivacyName = "Public";
                    break;
                default:
                    throw new ArgumentException("Invalid Permission");
            }

            // Set after the switch so it copies the name chosen above; TripPrivacyName itself
            // stays unchanged if the view edits this copy.
            ItemNameOnView = TripPrivacyName;
        }
    }
}
