/*
 * Code-behind for a XAML-defined view that only loads its markup.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Profile
{
	public partial class TripBarGraphView : ContentView
	{
		public TripBarGraphView ()
		{
			// Builds the children declared in the XAML.
			InitializeComponent ();
		}
	}
}
