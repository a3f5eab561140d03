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

        private static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
