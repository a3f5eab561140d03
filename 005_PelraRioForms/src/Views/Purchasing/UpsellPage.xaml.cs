using PelraRio.Common.ViewModels.Purchasing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Purchasing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpsellPage : ContentPageBase<UpsellWebViewViewModel>
    {
        /// <summary>
        /// The subscription offer, shown as a web page, with the button that opens the purchase.
        /// </summary>
        public UpsellPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The busy indicator shows until the offer page has loaded.
        /// </summary>
        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            ViewModel.Loading = false;
        }
    }
}
