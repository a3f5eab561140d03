/*
 * Code-behind for a view whose content and layout all come from its compiled XAML.
 */
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationSharedTripRow : ContentView
	{
		public NotificationSharedTripRow()
		{
			// Builds the XAML-declared children; named elements stay null until this call runs.
			InitializeComponent();
		}
	}
}
