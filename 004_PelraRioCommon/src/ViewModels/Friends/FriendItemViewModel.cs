/*
 * Holds display data for a friend row and resolves the profile photo to a local file path. Each
 * constructor copies name, photo, id and handle from a profile or friend model and starts
 * LoadImage without awaiting it. The friend-model constructor can instead build an "add" item,
 * which skips the copy. LoadImage asks the media service to fetch the user's photo, then uses the
 * local file if it exists and a placeholder otherwise.
 */
using JalvoTro.Web.Api.Models.Friends;
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Services.Media;
using PelraRio.Common.Style;
using MvvmCross;
using Nito.AsyncEx;
using System.IO;
using System.Threading.Tasks;


namespace PelraRio.Common.ViewModels.Friends
{
    public class FriendItemViewModel : NestedItemViewModelBase
    {
        public virtual IPageColorPalette ColorPalette =>
            Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public string FullName { get; }
        public string ProfilePhoto { get; }
        public string UserId { get; }
        public string FriendCode { get; }
        public string Handle { get; }
        public bool IsLive { get; }

        #region constructor

        public FriendItemViewModel(ProfileModel friend, bool isAddItem = false)
        {
            // A missing first or last name becomes empty, and Trim removes the leftover space. For
            // example, "Ann" with no last name gives "Ann".
            FullName = (friend?.FirstName + " " + friend?.LastName).Trim();
            ProfilePhoto = friend.ProfilePhoto;
            UserId = friend.UserId.ToString();
            Handle = friend.Handle;

            LoadImage().Ignore();
        }

        public FriendItemViewModel(FriendModel friend, bool isAddItem = false)
        {
            if (isAddItem)
            {
                IsAddItem = true;
                LoadAddImage();
            }
            else
            {
                FullName = (friend?.FirstName + " " + friend?.LastName).Trim();
                ProfilePhoto = friend.ProfilePhoto;
                UserId = friend.UserId;
                Handle = friend.Handle;
                // The friend counts as live when the model carries a non-blank live trip URL.
                IsLive = !string.IsNullOrWhiteSpace(friend.LiveTripUrl);

                LoadImage().Ignore();
            }
        }

        #endregion

        private async Task LoadImage()
        {
            // With no photo name, the placeholder is used without calling the media service.
            if (string.IsNullOrWhiteSpace(ProfilePhoto))
            {
                ImagePath = PlaceholderImage;
                return;
            }

            try
            {
                var _mediaService = Mvx.IoCProvider.Resolve<MediaService>();
                await _mediaService.GetOtherUserPhotoData(ProfilePhoto, UserId);

                // The fetch result is not inspected. Instead, the file is looked for in the user's
                // data folder under the photo name, and its existence decides the path.
                string filePath = FileManager.GetOtherUserDataPath(UserId) + "/" + ProfilePhoto;
                if (File.Exists(filePath))
                    ImagePath = filePath;
                else ImagePath = PlaceholderImage;
            }
            catch
            {
                // Any exception, from resolving the service or fetching the file, falls back to
                // the placeholder.
                ImagePath = PlaceholderImage;
            }
        }

        /// <summary>
        /// Image name used whenever no photo file is available.
        /// </summary>
        private static string PlaceholderImage = "profile";
    }
}
