/*
 * Card model for one challenge in a profile list. The constructor turns a Challenge and an
 * optional Participation into display strings and marks the card accepted when a participation is
 * given. It then starts an image load without awaiting it, which resolves the challenge image to a
 * local file path or falls back to a placeholder name. Opening the card refreshes participation
 * progress when there is a participation, then navigates to the challenge details screen.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using JalvoTro.Shared.Enums;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Converters;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Profile.Challenges
{
    public partial class ChallengeItemViewModel : ViewModelBase
    {
        protected readonly ChallengeDataService _challengeDataService;
        private string _status;
        private string _imagePath;
        private string _title;
        private string _dates;
        private string _anglers;
        private Color _statusColor;
        private bool _accepted;
        /// <summary>
        /// Used as ImagePath whenever no local file can be shown: a blank URL, a missing file, or
        /// any exception during the load.
        /// </summary>
        private static string PlaceholderImage = "profile";

        public MvxAsyncCommand ViewChallengeDetailsCommand => new MvxAsyncCommand(ViewChallengeDetails);
        public string Name => Challenge.Name;
        public string Status { get => _status; set => SetProperty(ref _status, value); }
        public string ImagePath { get => _imagePath; set => SetProperty(ref _imagePath, value); }
        /// <summary>
        /// Half the screen width less 10, so a screen 400 units wide gives 190.
        /// </summary>
        public double ImageHeight => ScreenWidth / 2 - 10;
        public DateTimeOffset ChallengeStart => Challenge.Start;
        public string AcceptedTitle => "check-circle";
        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public string Dates { get => _dates; set => SetProperty(ref _dates, value); }
        public string Anglers { get => _anglers; set => SetProperty(ref _anglers, value); }
        public Color StatusColor { get => _statusColor; set => SetProperty(ref _statusColor, value); }
        public bool Accepted { get => _accepted; set => SetProperty(ref _accepted, value); }
        private Participation Participation { get; }
        public Challenge Challenge { get; }

        public ChallengeItemViewModel(Participation participation, Challenge challenge)
        {
            _challengeDataService = Mvx.IoCProvider.Resolve<ChallengeDataService>();
            Participation = participation;
            Challenge = challenge;

            Title = challenge.Name;
            // The MMM d format gives an abbreviated month and a day without a leading zero. Only
            // the date parts of Start and End are used.
            Dates = $"calendar {challenge.Start.Date:MMM d} - {challenge.End.Date:MMM d}";

            // Pluralises on exactly one, so 1 gives "1 Angler", while 0 and 3 give "0 Anglers" and
            // "3 Anglers".
            Anglers = $"{challenge.Participants} Angler{(challenge.Participants == 1 ? "" : "s")}";
            Accepted = participation != null;

            (string Text, Color Color) statusLabel = challenge.GetStatusLabel();
            Status = statusLabel.Text;
            StatusColor = statusLabel.Color;

            // Ignore from Nito.AsyncEx lets the load run unobserved. The constructor therefore
            // returns before ImagePath is set, and bindings pick the path up later through
            // SetProperty.
            LoadImage().Ignore();
        }

        private async Task LoadImage()
        {
            var imageUrl = Challenge.ImageUrl;
            if (string.IsNullOrWhiteSpace(imageUrl))
            {
                ImagePath = PlaceholderImage;
                return;
            }

            try
            {
                MediaService mediaService = Mvx.IoCProvider.Resolve<MediaService>();

                // The returned result is not read. Whether the image is used depends only on
                // whether the expected file exists afterwards.
                ServiceResult<byte[]> result = await mediaService.GetAnglrPhotoData(imageUrl, ZaldevanMediaType.None);

                // The local path is the Anglr data directory joined with the URL string exactly as
                // given.
                string filePath = $"{FileManager.GetAnglrDataPath()}/{imageUrl}";
                if (File.Exists(filePath))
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

        private async Task ViewChallengeDetails()
        {
            // Progress is refreshed only for challenges the user takes part in. Cards built with a
            // null participation go straight to navigation.
            if (Participation != null)
                await _challengeDataService.UpdateProgress(Participation);

            MyChallengeDetailsBundle bundle = new MyChallengeDetailsBundle { Challenge = Challenge, FromShare = false };
            await ShowViewModelAsync<MyChallengeDetailsViewModel, MyChallengeDetailsBundle>(bundle);
        }
    }
}
