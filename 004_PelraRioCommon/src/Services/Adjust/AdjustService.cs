/*
 * Reports a user-created tracking event through a platform plugin that is resolved from the
 * MvvmCross IoC container, and does so only on iOS.
 */
using System;
using Xamarin.Essentials;
using MvvmCross;
using PelraRio.Common.ServiceDefinition;

namespace PelraRio.Common.Services.Adjust {
    public class AdjustService : IAdjustService{
        
        public const string Token = "YOUR_ADJUST_APP_TOKEN";

        const string UserCreated = "YOUR_ADJUST_EVENT_TOKEN";

        private readonly IAdjustPlugin _platformPlugin;

        public AdjustService()
        {
            // On other platforms the plugin field stays null, which LogUserCreated never touches
            // because it repeats the same platform check.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                _platformPlugin = Mvx.IoCProvider.Resolve<IAdjustPlugin>();
        }

        public ServiceResult LogUserCreated(string username)
        {
            try
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    _platformPlugin.TrackEvent(UserCreated, new (string, string)[] {("username", username) });
                    return ServiceResult.IsSuccess();
                }
                return ServiceResult.IsFailure("AdjustSDK not supported on Android");
            }
            catch (Exception e)
            {
                // Any exception from the plugin becomes a failure whose message is the full
                // exception text, so callers get a result instead of a throw.
                return ServiceResult.IsFailure(e.ToString());
            }
        }
    }
}
