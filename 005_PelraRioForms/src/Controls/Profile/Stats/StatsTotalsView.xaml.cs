/*
 * Xamarin.Forms content view defined by its XAML, which the class attribute has compiled at build
 * time rather than parsed at run time.
 */
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Profile;
using PelraRio.Common.ViewModels.Profile.Feed;
using PelraRio.Common.ViewModels.Profile.Stats;
using MvvmCross.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Stats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatsTotalsView : ContentView
    {
        public StatsTotalsView()
  { 
    // Creates the view's elements from that XAML.
    InitializeComponent ();
  }
}
}
