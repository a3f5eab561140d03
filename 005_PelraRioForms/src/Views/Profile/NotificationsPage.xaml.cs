/*
 * Code-behind for a notifications page bound to NotificationsViewModel that loads its XAML layout,
 * opts into the iOS safe area, and routes swipe actions on list rows to the view model's remove
 * command.
 */
using System;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Forms.Controls;
using PelraRio.Forms.Controls.Shared;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPageBase<NotificationsViewModel>
    {
        public NotificationsPage()
        {
            InitializeComponent();

            // Pads content clear of iOS screen insets; other platforms ignore this setting.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        private void SwipeItem_Invoked(object sender, EventArgs e)
        {
            var swipeItem = sender as SwipeItem;
            // The swiped row's binding context is passed as the command parameter; a context that
            // is not a NotificationItemViewModel reaches the command as null.
            ViewModel.RemoveNotificationCommand.Execute(swipeItem.BindingContext as PelraRio.Common.ViewModels.Profile.NotificationItemViewModel);
        }
    }
}
