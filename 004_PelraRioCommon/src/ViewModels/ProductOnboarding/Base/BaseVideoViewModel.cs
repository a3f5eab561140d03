/*
 * Base for onboarding video pages. The view plays VideoUrl, autoplaying by default. Both finishing
 * and failing to play move on to the next queued page, and a failure is logged with the address
 * first.
 */
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public abstract class BaseVideoViewModel : BaseProductOnboardingViewModel
    {
        public abstract string VideoUrl { get; }
        public virtual bool AutoPlay => true;
        
        public IMvxAsyncCommand VideoPlaybackCompletedCommand => new MvxAsyncCommand(NavigateToNextPage);
        public IMvxAsyncCommand VideoFailedToPlayCommand => new MvxAsyncCommand(() =>
        {
            LoggingService.LogEvent($"Onboarding video failed to play for url {VideoUrl}");
                
            return NavigateToNextPage();
        });
    }
}
