/*
 * Selectable list item for a TripMode. A switch in the constructor sets the display name, the
 * plain and active icon names and the image height. The name, icons, mode and command are fixed at
 * construction. ItemNameOnView, IsSelected, ImageHeight and ShowBadge raise change notifications
 * so bindings update.
 */
using System;
using JalvoTro.Shared.Enums;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Common
{
    public class TripModeItemViewModel : MvxViewModel
    {
        public TripMode TripMode { get; }
        public string TripModeName { get; }
        public string ImageName { get; }
        public string ActiveImageName { get; }
        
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

        /// <summary>
        /// Getter-only, so the command passed to the constructor cannot be swapped later. A null
        /// argument is stored as is.
        /// </summary>
        public IMvxCommand<TripModeItemViewModel> FilterSelectedCommand { get; }

        private bool _showBadge;
        public bool ShowBadge
        {
            get { return _showBadge; }
            set { SetProperty(ref _showBadge, value); }
        }

        public TripModeItemViewModel(TripMode tripMode, IMvxCommand<TripModeItemViewModel> filterSelectedCommand)
        {
            TripMode = tripMode;

            // Only Motor, OnFoot and Paddle are mapped. Any other value throws ArgumentException,
            // so a new enum member needs a case here. OnFoot is shown as "Foot" with the wade
            // icons.
            switch (TripMode)
            {
                case TripMode.Motor:
                    ImageName = "motor.png";
                    ActiveImageName = "motoractive.png";
                    TripModeName = "Motor";
                    ImageHeight = 44;
                    break;
                case TripMode.OnFoot:
                    ImageName = "wade.png";
                    ActiveImageName = "wadeactive.png";
                    TripModeName = "Foot";
                    ImageHeight = 36;
                    break;
                case TripMode.Paddle:
                    ImageName = "kayak.png";
                    ActiveImageName = "kayakactive.png";
                    TripModeName = "Paddle";
                    ImageHeight = 44;
                    break;
                default:
                    throw new ArgumentException("Invalid Trip Mode");
            }

            // Set after the switch so it copies the chosen display name; moving it above would
            // copy null.
            ItemNameOnView = TripModeName;
            FilterSelectedCommand = filterSelectedCommand;
        }
    }
}
