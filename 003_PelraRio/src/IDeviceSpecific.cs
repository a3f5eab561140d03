/*
 * Platform services the shared code needs from each device: app data path, version, protocol
 * version and OS version. It also covers foreground and screen state, clipboard access, the
 * notification token, device info and sound playback. ClipboardText is the only member that can be
 * set; the rest are read-only.
 */
using PelraRio.OldModels;
using System;
using System.Threading.Tasks;

namespace PelraRio
{
    public interface IDeviceSpecific
    {
        string GetAppDataDirectory();
        Version Version { get; }
        string AppProtocolVersion { get; }

        Platform Platform { get; }
        ClientBaseModel GetDeviceInfo();

        Task PlaySoundAsyncDevice(DeviceSounds soundToPlay);

        int OsMajorVersion { get; }

        string AppName { get; }
        bool IsInForeground { get; }
        bool ScreenIsOn { get; }
        string ClipboardText { get; set; }
        string NotificationToken { get; }
    }
}
