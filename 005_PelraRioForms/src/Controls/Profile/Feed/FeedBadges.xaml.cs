/*
 * Xamarin.Forms content view whose visuals come wholly from its paired XAML.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile.Feed;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Feed
{
    public partial class FeedBadges : ContentView
    {
        public FeedBadges()
  { 
    // Builds the element tree declared in that XAML.
    InitializeComponent ();
  }
}
}
