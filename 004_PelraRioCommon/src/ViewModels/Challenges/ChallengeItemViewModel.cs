/*
 * Builds one challenge tile from a participation, or an "add" tile when isAddItem is set, and
 * decides which image the tile shows. For a normal tile the constructor copies the challenge's
 * name, description and image URL, then starts LoadImage without waiting for it, so ImagePath is
 * filled in later.
 */
using System;
using System.Threading.Tasks;
using PelraRio.Common.Services.Media;
using PelraRio.Domain.Tournaments;
using static PelraRio.Common.Services.Media.MediaService;
using JalvoTro.Shared.Enums;
using Nito.AsyncEx;
using MvvmCross;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class ChallengeItemViewModel : NestedItemViewModelBase
    {
        private static string PlaceholderImage = "profile";

        public Participation Participation { get; }
        /// <summary>
        /// Reads through Participation, which stays null on an add tile, so this only works for
        /// tiles built with isAddItem false.
        /// </summary>
        public long ChallengeId => Participation.Challenge.Id;
        public string Name { get; }
        public string Description { get; }
        public string ImageUrl { get; }

        public ChallengeItemViewModel(Participation participation, bool isAddItem = false)
        {
            if (isAddItem)
            {
                IsAddItem = true;
                LoadAddImage();
            }
            else
            {
                Participation = participation;
                var challenge = participation.Challenge;
                Name = challenge.Name;
                Description = challenge.Description;
                ImageUrl = challenge.ImageUrl;

                // Fire-and-forget: the constructor returns before the image is ready, and
                // LoadImage catches its own failures.
                LoadImage().Ignore();
            }
        }

        private async Task LoadImage()
        {
            if (string.IsNullOrWhiteSpace(ImageUrl))
            {
                ImagePath = PlaceholderImage;
                return;
            }

            try
            {
                var mediaService = Mvx.IoCProvider.Resolve<MediaService>();

                var result = await mediaService.GetAnglrPhotoData(ImageUrl, ZaldevanMediaType.ChallegeLogo);

                // After the fetch, the file is looked for under the app data path plus the URL.
                // For example, a URL of "a.png" is checked as <data path>/a.png. If the file is
                // missing or anything throws, the placeholder is used.
                var filePath = FileManager.GetAnglrDataPath() + "/" + ImageUrl;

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
    }
}
