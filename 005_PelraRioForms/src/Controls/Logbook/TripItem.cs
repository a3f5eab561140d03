/*
 * Shows a trip item whose grid is kept square by setting the grid's height to its width each time
 * a size is allocated.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Logbook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripItem : ContentView
    {
        public TripItem()
        {
            InitializeComponent();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Comes after the base call, so the grid's Width reflects the new layout.
            itemGrid.HeightRequest = itemGrid.Width;
        }
    }
}
