/*
 * Presents one challenge as a list row. The constructor formats the title, date range, participant
 * count and status label from the challenge. It marks the row accepted when a participation is
 * given and starts an image lookup in the background. Tapping the row runs
 * ShowChallengeDetailsCommand, which opens the details screen for this challenge and sets Accepted
 * to true if that screen reports acceptance. All display values are bindable and raise change
 * notifications through SetProperty.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.Services.Media;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.Commands;
using Nito.AsyncEx;
using JalvoTro.Shared.Enums;
using static PelraRio.Common.Services.Media.MediaService;
using System.Drawing;

namespace PelraRio.Common.ViewModels.Challenges
{
    public partial class ChallengeListItemViewModel : ViewModelBase
    {
        /// <summary>
        /// A new command is built on each read, and its parameter is ignored: ShowChallengeDetails
        /// always opens this row's own Challenge.
        /// </summary>
        public IMvxCommand<ChallengeListItemViewModel> ShowChallengeDetailsCommand => 
            new MvxCommand<ChallengeListItemViewModel>(ShowChallengeDetails);

        private static string PlaceholderImage = "Explore";
        private string _title;
        private string _dates;
        private string _anglers;
        private string _status;
        private Color _statusColor;
        private bool _accepted;
        private string _imagePath;

        public Challenge Challenge { get; set; }
        public Participation Participation { get; set; }
        public Func<CancellationToken, Task<System.IO.Stream>> ImageStreamFunc { get; set; }

        public string AcceptedTitle => "check-circle";

        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public string Dates { get => _dates; set => SetProperty(ref _dates, value); }
        public string Anglers { get => _anglers; set => SetProperty(ref _anglers, value); }
        public string Status { get => _status; set => SetProperty(ref _status, value); }
        public Color StatusColor { get => _statusColor; set => SetProperty(ref _statusColor, value); }
        public bool Accepted { get => _accepted; set => SetProperty(ref _accepted, value); }
        public string ImagePath { get => _imagePath; set => SetProperty(ref _imagePath, value); }

        public ChallengeListItemViewModel(Challenge challenge, Participation participation, MediaService mediaService)
        {
            // A null challenge fails here at once, because every later line reads from it;
            // participation may be null.
            Challenge = challenge ?? throw new ArgumentNullException(nameof(challenge));
            Participation = participation;
            Title = challenge.Name;
            // Only month and day are shown. For example, a challenge from 4 March to 10 March
            // gives "calendar Mar 4 - Mar 10".
            Dates = $"calendar {challenge.Start.Date:MMM d} - {challenge.End.Date:MMM d}";
            // Plural by count: 1 gives "1 Angler", while 0 gives "0 Anglers" and 5 gives "5
            // Anglers".
            Anglers = $"{challenge.Participants} Angler{(challenge.Participants == 1 ? "" : "s")}";
            Accepted = participation != null;
            (Status, StatusColor) = challenge.GetStatusLabel(false);

            LoadImage().Ignore();
        }

        private async Task LoadImage()
        {
            var imagePath = Challenge.ImageUrl;

            // A null, empty or whitespace URL skips the media service entirely and shows the
            // placeholder.
            if (string.IsNullOrWhiteSpace(imagePath))
            {
                ImagePath = PlaceholderImage;
                return;
            }

            try
            {
                var mediaService = Mvx.IoCProvider.Resolve<MediaService>();

                var result = await mediaService.GetAnglrPhotoData(imagePath, ZaldevanMediaType.ChallegeLogo);

                // The URL is appended after a slash to the app data path. The row shows that file
                // only if it exists after the fetch; otherwise, or on any exception, it shows the
                // placeholder.
                var filePath = FileManager.GetAnglrDataPath() + "/" + imagePath;

                if (System.IO.File.Exists(filePath))
                {
                    ImagePath = filePath;
                }
                else
                {
                    ImagePath = PlaceholderImage;
                }
            }
            catch
            {
                ImagePath = PlaceholderImage;
            }
        }

        private void ShowChallengeDetails(ChallengeListItemViewModel vm)
        {
            var myChallengeParams = new MyChallengeDetailsBundle { Challenge = Challenge };
            ShowViewModelForResult<MyChallengeDetailsViewModel, MyChallengeDetailsBundle, MyChallengeDetailsResult>(myChallengeParams)
                .ContinueWith(async task =>
                {
                    // The continuation runs only after the navigation task has finished, so this
                    // await just unwraps its result.
                    var result = await task;
                    // A null result, or one with Accepted false, leaves the row unchanged; this
                    // path only ever raises Accepted and never clears it.
                    if (result?.Accepted ?? false)
                    {
                        Accepted = true;
                    }
                });
        }
    }
}
