/*
 * Answers platform questions from the application context and Android system services; each member
 * reads its value on demand, and nothing is cached.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Lifecycle;
using PelraRio;
using PelraRio.OldModels;

namespace LorveNex.Droid.Plugins
{
    /// <summary>
    /// What the shared code asks of the phone: the app's folder and version, the device, sounds,
    /// foreground and screen state, and the clipboard.
    /// </summary>
    public class DeviceSpecificDroid : IDeviceSpecific
    {
        /// <summary>
        /// The application context rather than an activity, which is enough for files, package info
        /// and system services.
        /// </summary>
        static Context Context => Application.Context;

        public string GetAppDataDirectory() => Context.FilesDir.AbsolutePath;

        /// <summary>
        /// The version name of the installed package, e.g. 1.8.0.104.
        /// </summary>
        public Version Version => new Version(Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName);

        /// <summary>
        /// The same string as Version, so protocol and app version always match.
        /// </summary>
        public string AppProtocolVersion => Version.ToString();

        public PelraRio.Platform Platform => PelraRio.Platform.Android;

        public ClientBaseModel GetDeviceInfo() => new ClientBaseModel
        {
            AppVersion = Version.ToString(),
            DeviceBrand = Build.Brand,
            DeviceModel = Build.Model,
            OSType = "Android",
            OSVersion = Build.VERSION.Release,
            ProtocolVersion = AppProtocolVersion,
            NotificationToken = NotificationToken,
        };

        /// <summary>
        /// Every sound is the phone's notification sound.
        /// </summary>
        public Task PlaySoundAsyncDevice(DeviceSounds soundToPlay)
        {
            // GetRingtone may return null, and then no sound plays; the call returns at once,
            // without waiting for playback.
            RingtoneManager.GetRingtone(Context, RingtoneManager.GetDefaultUri(RingtoneType.Notification))?.Play();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes the text before the first dot: "8.1.0" gives 8 and "13" gives 13; a null release
        /// short-circuits to null, which TryParse rejects, and that gives 0, as any non-numeric
        /// text does.
        /// </summary>
        public int OsMajorVersion => int.TryParse(Build.VERSION.Release?.Split('.')[0], out var major) ? major : 0;

        public string AppName => Context.PackageManager.GetApplicationLabel(Context.ApplicationInfo);

        /// <summary>
        /// Both Started and Resumed count as foreground.
        /// </summary>
        public bool IsInForeground => ProcessLifecycleOwner.Get().Lifecycle.CurrentState.IsAtLeast(Lifecycle.State.Started);

        public bool ScreenIsOn => ((PowerManager)Context.GetSystemService(Context.PowerService)).IsInteractive;

        public string ClipboardText
        {
            // Reads only the first clip item; an empty clipboard gives null.
            get => ((ClipboardManager)Context.GetSystemService(Context.ClipboardService)).PrimaryClip?.GetItemAt(0)?.Text;
            // Replaces the whole clip with a plain-text one labelled "text".
            set => ((ClipboardManager)Context.GetSystemService(Context.ClipboardService)).PrimaryClip = ClipData.NewPlainText("text", value);
        }

        public string NotificationToken => NotificationServiceDroid.LastToken;
    }
}
