using MvvmCross.Base;
using PelraRio.Common.ViewModels.Badges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgeEarnedPage : ContentPageBase<BadgeEarnedViewModel>
    {
        /// <summary>
        /// The newly earned badges, one carousel page each, with the button that moves on or, on
        /// the last page, closes.
        /// </summary>
        public BadgeEarnedPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model asks for the next page through its ShowItemInteraction.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (ViewModel != null)
                ViewModel.ShowItemInteraction.Requested += ShowItemRequested;
        }

        void ShowItemRequested(object sender, MvxValueEventArgs<int> e)
        {
            BadgeCarousel.Position = e.Value;
        }

        void BadgeCarousel_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            ViewModel?.CarouselItemChangedCommand.Execute(e.CurrentPosition);
        }
    }
}
