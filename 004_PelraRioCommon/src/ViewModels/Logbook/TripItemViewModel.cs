/*
 * Holds one trip row for the logbook list: its id, start date, photo path, mode and display name.
 * From these it derives a mode icon resource and a subtitle. Setting Name recomputes Subtitle, and
 * setting TripMode raises a change for TripModeIcon as well. Selecting the row passes the trip id
 * to the owning TripTabViewModel, which handles navigation. Comparison orders items by start date
 * with the newest first.
 */
using System;
using System.Globalization;
using JalvoTro.Shared.Enums;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.Logbook
{
    public class TripItemViewModel : ViewModelBase, IComparable<TripItemViewModel>
    {
        private string _imagePath;
        private string _name;
        private string _subtitle;
        private TripMode? _tripMode;
        private readonly TripTabViewModel _tripTabViewModel;

        public int TripId { get; private set; }

        public DateTimeOffset Date { get; private set; }

        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        public string Name
        {
            get => _name;
            set
            {
                SetProperty(ref _name, value);
                SetSubtitleText();
            }
        }

        public string Subtitle
        {
            get => _subtitle;
            set => SetProperty(ref _subtitle, value);
        }

        public TripMode? TripMode
        {
            get => _tripMode;
            set
            {
                SetProperty(ref _tripMode, value);
                RaisePropertyChanged(nameof(TripModeIcon));
            }
        }

        /// <summary>
        /// Each known mode maps to an embedded image resource name. A null or unlisted mode yields
        /// null, so no icon is shown.
        /// </summary>
        public string TripModeIcon => TripMode switch
        {
            JalvoTro.Shared.Enums.TripMode.OnFoot => "PelraRio.Forms.Resources.Images.foot_small.png",
            JalvoTro.Shared.Enums.TripMode.Paddle => "PelraRio.Forms.Resources.Images.kayak_small.png",
            JalvoTro.Shared.Enums.TripMode.Motor => "PelraRio.Forms.Resources.Images.motor_small.png",
            _ => null
        };

        public IMvxAsyncCommand TripSelected => new MvxAsyncCommand(async () =>
            await _tripTabViewModel.NavigateToTripDetails(TripId));

        public TripItemViewModel(TripTabViewModel tripTabViewModel, int tripId, TripMode? tripMode, DateTimeOffset date, string imagePath, string name = null)
        {
            _tripTabViewModel = tripTabViewModel;
            TripId = tripId;
            TripMode = tripMode;
            Date = date;
            ImagePath = imagePath;
            // Without a name, the title falls back to the start date formatted as the full month
            // name followed by a two-digit day.
            Name = name ?? Date.ToString("MMMM dd");
            SetSubtitleText();
        }

        /// <summary>
        /// Avoids showing the date twice. A name that parses as month and day only, like the
        /// default title, gets the year as its subtitle. A name that already reads as a full date
        /// with a year gets an empty subtitle. Any other custom name gets the full start date.
        /// Parsing uses the invariant culture, so month names must be in English to match.
        /// </summary>
        private void SetSubtitleText()
        {
            if (DateTime.TryParseExact(Name, "MMMM dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                Subtitle = Date.ToString("yyyy");
                return;
            }

            if (DateTime.TryParseExact(Name, "MMMM dd, yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                Subtitle = string.Empty;
                return;
            }

            // Catches full-date names with a single-digit day, which the two-digit day pattern
            // above does not accept.
            if (DateTime.TryParseExact(Name, "MMMM d, yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                Subtitle = string.Empty;
                return;
            }

            Subtitle = Date.ToString("MMMM dd, yyyy");
        }

        /// <summary>
        /// Compares the other item's date to this one, the reverse of the usual order, so sorting
        /// puts the latest trip first.
        /// </summary>
        public int CompareTo(TripItemViewModel other)
        {
            return other.Date.CompareTo(Date);
        }
    }
}
