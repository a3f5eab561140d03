/*
 * Renders one product row with an image, name, description and two buttons, Add to My Gear and
 * Purchase. Button visibility follows the view model's CanBeAdded and CanBePurchased through the
 * Visibility converter. Click handlers are wired once in the constructor and read the current
 * DataContext only at click time, so recycled rows need no rewiring. Image load events switch the
 * image view's scale type between photo and placeholder modes.
 */
using System.Linq.Expressions;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ListItems;
using FFImageLoading.Args;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.ViewHolders
{
    public class ProductItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _imageView;
        private readonly TextView _nameTextView;
        private readonly TextView _descriptionTextView;
        private readonly Button _addToGearButton;
        private readonly Button _purchaseButton;
        private readonly Android.Content.Context _context;

        /// <summary>
        /// Re-evaluated on each access, so it always reflects the item currently bound to this
        /// recycled holder; it is null when the DataContext is not a ProductItemViewModel.
        /// </summary>
        private ProductItemViewModel _viewModel => DataContext as ProductItemViewModel;

        public ProductItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _context = itemView.Context;
            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.generic_product_item_img);
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.generic_product_item_name);
            _descriptionTextView = itemView.FindViewById<TextView>(Resource.Id.generic_product_item_description);
            _addToGearButton = itemView.FindViewById<Button>(Resource.Id.generic_product_item_add_to_my_gear_btn);
            _purchaseButton = itemView.FindViewById<Button>(Resource.Id.generic_product_item_purchase_btn);
            SetupButtonCommands();

            // Starts in Center so the placeholder shown before or instead of a loaded image is not
            // stretched.
            _imageView.SetScaleType(ImageView.ScaleType.Center);
            _imageView.ErrorPlaceholderImagePath = "res:vessel_placeholder.png";
            // A successful load switches to FitCenter so the product picture fills the area
            // without cropping.
            _imageView.OnSuccess += (sender, e) =>
            {
                _imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            };
            // On failure the error placeholder is shown, and this resets the scale type to Center,
            // which undoes any FitCenter left by an earlier successful load on a recycled row.
            _imageView.OnError += (sender, e) =>
            {
                _imageView.SetScaleType(ImageView.ScaleType.Center);
            };
            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<ProductItemViewHolder, ProductItemViewModel>();
                bindingSet.Bind(_imageView).For(v => v.ImagePath).To(vm => vm.ImagePath);
                bindingSet.Bind(_nameTextView).To(vm => vm.Name);
                bindingSet.Bind(_descriptionTextView).To(vm => vm.Description);
                // The Visibility converter turns the bool into a view visibility, so false hides
                // the button.
                bindingSet.Bind(_purchaseButton).For("Visibility").To(vm => vm.CanBePurchased)
                                            .WithConversion("Visibility", null);
                bindingSet.Bind(_addToGearButton).For("Visibility").To(vm => vm.CanBeAdded)
                                            .WithConversion("Visibility", null);
                bindingSet.Apply();
            });
        }

        private void SetupButtonCommands()
        {
            _addToGearButton.Click += (sender, e) =>
            {
                // Each command is skipped when null and receives the row's DataContext as its
                // parameter, so one shared command can tell which product was tapped.
                if (_viewModel.AddToGearCommand != null)
                    _viewModel.AddToGearCommand.Execute(DataContext);
            };
            _purchaseButton.Click += (sender, e) =>
            {
                if (_viewModel.PurchaseCommand != null)
                    _viewModel.PurchaseCommand.Execute(DataContext);
            };
        }
    }
}
