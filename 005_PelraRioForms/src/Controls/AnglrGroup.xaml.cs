/*
 * Compiled XAML content view whose layout is built from its paired markup.
 */
using PelraRio.Common.ViewModels.Friends;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnglrGroup : ContentView
    {
		public AnglrGroup()
		{
			// Builds the XAML-defined children; named elements stay null until this call.
			InitializeComponent();
		}
    }
}
