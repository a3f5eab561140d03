/*
 * Profile tab item that shows an empty badge when the notification state asks for the notification
 * icon and hides the badge otherwise. The badge is set once at construction, updated on each
 * NotificationsMessage, and cleared by a "ClearNotificationsIndicator" message from a profile view
 * model.
 */
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Sync;
using MvvmCross;
using Xamarin.Forms;

namespace PelraRio.Common.ViewModels.BottomNavBar
{
    public class ProfileNavBarItemViewModel: BottomNavBarItemViewModel
    {
        protected readonly NotificationState _notificationState = Mvx.IoCProvider.Resolve<NotificationState>();
        private readonly MessageListener<NotificationsMessage> _notificationsMessageListener = new MessageListener<NotificationsMessage>();
        private readonly ApiService _apiService = Mvx.IoCProvider.Resolve<ApiService>();

        public ProfileNavBarItemViewModel()
        {
            _notificationsMessageListener.Subscribe(OnNotificationsMessage);
            MessagingCenter.Subscribe<BaseProfileViewModel>(this, "ClearNotificationsIndicator", (BaseProfileViewModel sender) =>
            {
                BadgeText = HideBadge;
            });

            FinishInitializeAsync += FinishInitializeEvent;

            // Raises the private event right away; its handler removes itself first, so it runs
            // once per instance.
            FinishInitializeAsync(this, System.EventArgs.Empty);
        }

        private event System.EventHandler FinishInitializeAsync = (a, b) => { };

        private void OnNotificationsMessage(NotificationsMessage msg)
        {
            BadgeText = _notificationState.ShowNotificationIcon ? ShowEmptyBadge : HideBadge;
        }

        private void FinishInitializeEvent(object sender, System.EventArgs e)
        {
            try
            {               
                FinishInitializeAsync -= FinishInitializeEvent;
                BadgeText = _notificationState.ShowNotificationIcon ? ShowEmptyBadge : HideBadge;
            }
            catch(System.Exception ex)
            {
                // Failures while reading the notification state are logged, and the badge stays
                // unchanged.
                LoggingService.LogException(ex);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Only the notifications listener is released here, and only when the view is
            // finishing.
            if (viewFinishing) _notificationsMessageListener.Unsubscribe();
        }
    }
}
