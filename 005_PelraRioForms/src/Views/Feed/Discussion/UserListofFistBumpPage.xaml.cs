/*
 * Builds a XAML-compiled page for a discussion view model and keeps its content inside the iOS
 * safe area.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace PelraRio.Forms.Views.Feed.Discussion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserListofFistBumpPage : ContentPageBase<PelraRio.Common.ViewModels.Discussion.UserListofFistBumpViewModel>
    {
		public UserListofFistBumpPage()
		{
			InitializeComponent();
			// Only the iOS renderer reads this setting; other platforms ignore it.
			On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
		}
	}
}
