/*
 * Content view whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Feed
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedChallenges : ContentView
	{
		public FeedChallenges()
		{
			// Loads the XAML layout; named elements stay unset until this runs.
			InitializeComponent();
		}
	}
}
