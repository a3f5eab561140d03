/*
 * Code-behind for a compiled XAML page whose base class is parameterized with FeedPhotosViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FontAwesome;
using Xamarin.CommunityToolkit.Converters;
using PelraRio.Common.ViewModels.Common;

namespace PelraRio.Forms.Views.Feed
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedTripPhotosPage : ContentPageBase<FeedPhotosViewModel>
	{
		/// <summary>
		/// InitializeComponent builds the controls declared in the page's XAML markup.
		/// </summary>
		public FeedTripPhotosPage() => InitializeComponent();
	}
}
