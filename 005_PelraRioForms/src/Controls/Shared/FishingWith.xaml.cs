/*
 * A Xamarin.Forms content view whose layout comes entirely from its compiled XAML.
 */
namespace PelraRio.Forms.Controls.Shared
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class FishingWith : Xamarin.Forms.ContentView
    {
        public FishingWith()
        {
            // Builds the XAML-defined children; they don't exist before this call.
            InitializeComponent();
        }
    }
}
