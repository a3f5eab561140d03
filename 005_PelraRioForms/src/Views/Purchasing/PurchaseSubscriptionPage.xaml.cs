using PelraRio.Common.ViewModels.Purchasing;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Purchasing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseSubscriptionPage : ContentPageBase<PurchaseSubscriptionViewModel>
    {
        /// <summary>
        /// The subscription offered for purchase, with the buttons to buy it, restore earlier
        /// purchases and read the terms.
        /// </summary>
        public PurchaseSubscriptionPage()
        {
            InitializeComponent();
        }
    }
}
