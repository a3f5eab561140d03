/*
 * Selectable list item for a Method. It takes the id and name from the Method and picks the icon
 * names and image height by id. ItemNameOnView, IsSelected, ImageHeight and ShowBadge raise change
 * notifications through SetProperty. The filter command is stored here so a view can invoke it
 * with this item.
 */
using PelraRio.Domain;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;

namespace PelraRio.Common.ViewModels.Common
{
    public class TripMethodItemViewModel : MvxViewModel
    {
        public int MethodId { get; private set; }
        public string TripMethodName { get; private set; }
        public string ImageName { get; private set; }
        public string ActiveImageName { get; private set; }
        public Method Method { get; private set; }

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

        public IMvxCommand<TripMethodItemViewModel> FilterSelectedCommand { get; set; }

        private bool _showBadge;
        public bool ShowBadge
        {
            get { return _showBadge; }
            set { SetProperty(ref _showBadge, value); }
        }

        public TripMethodItemViewModel(Method method, IMvxCommand<TripMethodItemViewModel> filterSelectedCommand = null)
        {
            Method = method;
            // Reading Id means method must be non-null, or a NullReferenceException is thrown
            // here.
            MethodId = Method.Id;
            TripMethodName = Method.Name;
            // Starts as the method name, but it can be changed for display without altering
            // TripMethodName.
            ItemNameOnView = TripMethodName;

            // Only ids 1 to 4 are mapped. Any other id throws NotSupportedException, so a new
            // method id needs a case here before it can be shown.
            switch (MethodId)
            {
                case 1:
                    ImageName = "conventional.png";
                    ActiveImageName = "conventionalactive.png";
                    ImageHeight = 23;
                    break;
                case 2:
                    ImageName = "fly.png";
                    ActiveImageName = "flyactive.png";
                    ImageHeight = 13.65;
                    break;
                case 3:
                    ImageName = "ice.png";
                    ActiveImageName = "iceactive.png";
                    ImageHeight = 55.61;
                    break;
                case 4:
                    ImageName = "trolling.png";
                    ActiveImageName = "trollingactive.png";
                    ImageHeight = 25.91;
                    break;
                default: throw new NotSupportedException($"No image for method id {MethodId}");
            }

            // This is null when the argument is omitted. The setter is public, so the command can
            // also be replaced later.
            FilterSelectedCommand = filterSelectedCommand;
        }
    }
}
