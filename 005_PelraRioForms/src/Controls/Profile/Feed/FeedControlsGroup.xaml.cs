/*
 * Adjusts the profile feed's collection view per platform. On Android, scroll events drive a
 * one-time jump to the first item during the first load. On iOS, each binding-context change sizes
 * the view to the screen height in device-independent units.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace PelraRio.Forms.Controls.Profile.Feed
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedControlsGroup : ContentView
	{
		public FeedControlsGroup()
		{
			InitializeComponent();
			feedCollectionView.Scrolled += CollectionView_Scrolled;
		}

		~FeedControlsGroup()
		{
			feedCollectionView.Scrolled -= CollectionView_Scrolled;
		}

		void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
		{
			ScrollCollectionViewOnTopInAndroid();
		}

		public void ScrollCollectionViewOnTopInAndroid()
		{
			if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.Android)
			{
				var feedViewModel = BindingContext as PelraRio.Common.ViewModels.Common.FeedControlsGroupViewModel;

				if (feedViewModel != null && feedViewModel?.IsFeedLoadingFirstTime == true)
				{
					// The flag is cleared only once items exist, so scroll events that arrive
					// before the feed fills keep retrying the jump.
					if (feedViewModel?.FeedItemViewModels?.Any() == true)
					{
						feedCollectionView.ScrollTo(feedViewModel.FeedItemViewModels.FirstOrDefault(), position: ScrollToPosition.Start, animate: false);
						feedViewModel.IsFeedLoadingFirstTime = false;
					}
				}
			}
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			#region FIX for screen being too long 

			Device.BeginInvokeOnMainThread(() =>
				{
					// Dividing pixel height by density gives device-independent units, for example
					// 2436 / 3 = 812.
					var displayHeight = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
					if (DeviceInfo.Platform == DevicePlatform.iOS && HeightRequest != displayHeight)
					{
						HeightRequest = displayHeight;
					}
				});

			#endregion
		}
	}
}
