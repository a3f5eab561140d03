/*
 * Holds one featured product's image, purchase link and the command to run on purchase; all three
 * are set once in the constructor and are read-only from outside.
 */
using System.Windows.Input;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Gear
{
    public class FeaturedGearItemViewModel : MvxViewModel
    {
        public string ProductImage { get; private set; }

        public ICommand PurchaseCommand { get; private set; }

        public string PurchaseUrl { get; private set; }

        public FeaturedGearItemViewModel(string productImage, string purchaseUrl, ICommand purchaseCommand)
        {
            ProductImage = productImage;
            PurchaseUrl = purchaseUrl;
            PurchaseCommand = purchaseCommand;
        }
    }
}
