using MvvmCross.Base;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmbeddedWebViewPage : ContentPageBase<EmbeddedWebViewViewModel>
    {
        /// <summary>
        /// A web page shown in the app, with the button that closes it.
        /// </summary>
        public EmbeddedWebViewPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model hands the address to open through its LoadUrlInteraction.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (ViewModel != null)
                ViewModel.LoadUrlInteraction.Requested += LoadUrlRequested;
        }

        void LoadUrlRequested(object sender, MvxValueEventArgs<LoadUrlInteraction> e)
        {
            EmbeddedWebView.Source = e.Value.Url;
        }
    }
}
