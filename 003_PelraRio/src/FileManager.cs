using System.IO;
using MvvmCross;

namespace PelraRio
{
    /// <summary>
    /// The app's folders on the device. They all sit under the device's app-data directory
    /// (IDeviceSpecific.GetAppDataDirectory, registered by the platform at start-up) and are created
    /// on first use.
    /// </summary>
    public static class FileManager
    {
        private static string AppDataDirectory => Mvx.IoCProvider.Resolve<IDeviceSpecific>().GetAppDataDirectory();

        /// <summary>
        /// The signed-in user's own folder (media, and the local database under DB/).
        /// </summary>
        public static string GetUserDataPath() => GetOtherUserDataPath(LoginManager.UserId);

        public static string GetOtherUserDataPath(string userId) => Folder(Path.Combine(AppDataDirectory, userId ?? string.Empty));

        /// <summary>
        /// The app's own media (catalogue, brand, badge and challenge images), the same for every
        /// user.
        /// </summary>
        public static string GetAnglrDataPath() => Folder(Path.Combine(AppDataDirectory, "Zaldevan"));

        /// <summary>
        /// Media other users shared with this one.
        /// </summary>
        public static string GetThirdPartyDataPath() => Folder(Path.Combine(AppDataDirectory, "ThirdParty"));

        /// <summary>
        /// Scratch files such as photos not yet saved; it may be deleted as a whole.
        /// </summary>
        public static string GetTempDataPath() => Folder(Path.Combine(AppDataDirectory, "Temp"));

        private static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
