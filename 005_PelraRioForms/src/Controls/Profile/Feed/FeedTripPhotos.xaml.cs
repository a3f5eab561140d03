/*
 * A Xamarin.Forms content view whose code-behind only loads its XAML layout and adds no behavior
 * of its own.
 */
namespace PelraRio.Forms.Controls.Profile.Feed
{
    using PelraRio.Common.ViewModels.Common;
    using MvvmCross.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedTripPhotos : ContentView
    {
        public FeedTripPhotos()
        {
            // Builds the elements declared in the XAML; without this call the view would render
            // empty.
            InitializeComponent();
        }
    }
}
