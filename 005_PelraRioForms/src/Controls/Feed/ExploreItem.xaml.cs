/*
 * Defines a feed item view with no code logic; its whole layout comes from the paired,
 * compile-time XAML.
 */
using PelraRio.Common.ValueConverters;
using MvvmCross.Forms.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExploreItem : ContentView
    {
        public ExploreItem()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
