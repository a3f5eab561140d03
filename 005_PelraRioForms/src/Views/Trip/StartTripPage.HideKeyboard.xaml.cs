/*
 * Closes the on-screen keyboard on the start-trip page by removing focus from the notes editor.
 */
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Trip
{
    public partial class StartTripPage : ContentPageBase<StartTripViewModel>
    {
        private void HideKeyboard()
        {
            notesEditor.Unfocus();
            // Leaves the editor enabled, so the user can tap it again later.
            notesEditor.IsEnabled = true;
        }
    }
}
