/*
 * A Xamarin.Forms content view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Converters;

namespace PelraRio.Forms.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RelationshipView : ContentView
	{
		public RelationshipView()
		{
			// Builds the child elements declared in the view's XAML.
			InitializeComponent ();
		}
	}
}
