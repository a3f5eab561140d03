/*
 * Holds one row in a trip list. Without a name, the name defaults to the date as "MMMM dd". Each
 * name change recomputes the subtitle. A bare month-and-day name gets the year as subtitle. A name
 * that already carries a full date gets no subtitle. Any other name gets the full date. Items sort
 * newest first.
 */
using System;
using System.Globalization;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Domain;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.AnglrVision
{
    public class TripItemViewModel : MvxViewModel, IComparable<TripItemViewModel>
    {
        public int? TripId { get; private set; }
        public DateTimeOffset Date { get; private set; }
        
        private string _imagePath;
        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }
        
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                // Every rename re-runs SetSubtitleText, so the subtitle always follows the current
                // name.
                SetProperty(ref _name, value);
                SetSubtitleText();
            }
        }
        
        private string _subtitle;
        public string Subtitle
        {
            get => _subtitle;
            set => SetProperty(ref _subtitle, value);
        }
        
        private TripMode? _tripMode;
        public TripMode? TripMode
        {
            get => _tripMode;
            set => SetProperty(ref _tripMode, value);
        }

        public TripItemViewModel(int? tripId, TripMode? tripMode, DateTimeOffset date, string imagePath, string name = null)
        {
            TripId = tripId;

            TripMode = tripMode;
            Date = date;
            ImagePath = imagePath;
            Name = name ?? Date.ToString("MMMM dd");
            
            SetSubtitleText();
        }


        private void SetSubtitleText()
        {
            // Parsing uses invariant culture and exact patterns. "dd" needs a two-digit day, and
            // the "MMMM d, yyyy" case also covers full dates written with a one-digit day.
            if (DateTime.TryParseExact(Name, "MMMM dd", CultureInfo.InvariantCulture, DateTimeStyles.None,
                    out _))
                Subtitle = Date.ToString("yyyy");
            else if (DateTime.TryParseExact(Name, "MMMM dd, yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None,
                out _))
                Subtitle = string.Empty;
            else if (DateTime.TryParseExact(Name, "MMMM d, yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None,
                out _))
                Subtitle = string.Empty;
            else
                Subtitle = Date.ToString("MMMM dd, yyyy");
        }

        /// <summary>
        /// The comparison is reversed, other against this, so sorting puts the latest date first.
        /// </summary>
        public int CompareTo(TripItemViewModel other) => other.Date.CompareTo(Date);
    }
}
