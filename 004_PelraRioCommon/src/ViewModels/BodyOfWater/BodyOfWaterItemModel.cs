/*
 * Holds one body of water for a selectable list: its identity, location, a secondary text line and
 * an image loaded in the background. The full constructor sets ImageUrl, whose setter starts a
 * media fetch. When that fetch finishes, ImageData is filled and bindings for ImageData and
 * HasImage are notified. Tapping goes through SelectedCommand, which flips IsSelected and then
 * calls the SelectionChanged callback so the owner sees the new state.
 */
using System;
using JalvoTro.Shared.Enums;
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Location = JalvoTro.Web.Api.Models.Location;

namespace PelraRio.Common.ViewModels.BodyOfWater
{
    public class BodyOfWaterItemModel : NestedItemViewModelBase
    {
        /// <summary>
        /// Resolved from the IoC container when each instance is created, so MediaService must be
        /// registered before any item is built.
        /// </summary>
        private readonly MediaService _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
        private string _imageUrl;
        private bool _isSelected;

        /// <summary>
        /// Name-only items never set ImageUrl, so no fetch starts and HasImage stays false.
        /// </summary>
        public BodyOfWaterItemModel(string name)
        {
            Name = name;
        }

        public BodyOfWaterItemModel(
            int id,
            string name,
            string imageUrl,
            Location location,
            DateTimeOffset? lastUpdated = null) : this(name)
        {
            Id = id;
            ImageUrl = imageUrl;
            Location = location;
            LastUpdated = lastUpdated;
        }

        public int? Id { get; private set; }
        public string Name { get; private set; }
        public Location Location { get; private set; }
        public DateTimeOffset? LastUpdated { get; private set; }
        public double? Distance { get; set; }
        public int? TripCount { get; set; }
        public int? CatchCount { get; set; }
        /// <summary>
        /// Distance takes precedence, so 3.456 gives "3.5 miles" whatever the counts are. Otherwise
        /// two null counts give an empty string. TripCount 1 with CatchCount null gives "1 trip  •
        /// 0 Catches", and 4 with 0 gives "4 trips  •  0 catches".
        /// </summary>
        public string SecondaryLabel
        {
            get
            {
                string tripTerm;
                string catchTerm;
                if (Distance != null)
                {
                    return $"{Distance.Value:n1} miles";
                }
                if (TripCount == null && CatchCount == null)
                {
                    return string.Empty;
                }
                tripTerm = "0 Trips";
                catchTerm = "0 Catches";
                if (TripCount != null)
                {
                    tripTerm = $"{TripCount} trips";
                    if (TripCount == 1)
                    {
                        tripTerm = "1 trip";
                    }
                }
                if (CatchCount != null)
                {
                    catchTerm = $"{CatchCount} catches";
                    if (CatchCount == 1)
                    {
                        catchTerm = "1 catch";
                    }
                }
                return $"{tripTerm}  •  {catchTerm}";
            }
        }
        public string ImageUrl
        {
            get => _imageUrl;
            private set
            {
                _imageUrl = value;
                // The continuation runs when the fetch completes, possibly off the UI thread, and
                // reads Payload from the finished task's result.
                _mediaService.GetAnglrPhotoData(ImageUrl, ZaldevanMediaType.BodyOfWaterImage)
                .ContinueWith(t =>
                {
                    ImageData = t.Result.Payload;
                    RaisePropertyChanged(nameof(ImageData));
                    RaisePropertyChanged(nameof(HasImage));
                });
            }
        }
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        public bool CheckboxIsVisible { get; set; }
        public MvxCommand SelectedCommand
        {
            // A new command object is built on each read of the property.
            get => new MvxCommand(() =>
            {
                IsSelected = !IsSelected;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            });
        }
        public Action<object, EventArgs> SelectionChanged { get; internal set; }
        public byte[] ImageData { get; private set; }
        public bool HasImage => ImageData != null;
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
    }
}
