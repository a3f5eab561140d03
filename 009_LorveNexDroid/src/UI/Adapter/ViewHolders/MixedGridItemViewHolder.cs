/*
 * Renders one mixed-grid cell: a name bound to Name and an image decoded from the item's ImageData
 * bytes, or a placeholder when there are none. The holder is bound to its own ImageData property,
 * so each new byte array runs the setter, which decodes the bytes to a bounded size and also sets
 * the scale type.
 */
using System.Linq.Expressions;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ListItems;
using FFImageLoading.Cross;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.ViewHolders
{
    public class MixedGridItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly MvxCachedImageView _imageView;
        private readonly TextView _nameTextView;
        private readonly Android.Content.Context _context;
        private byte[] _imageData;

        public MixedGridItemViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) :
            base(itemView, bindingContext)
        {
            _context = itemView.Context;
            _imageView = itemView.FindViewById<MvxCachedImageView>(Resource.Id.mixed_grid_image_view);
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.mixed_grid_name_text_view);

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<MixedGridItemViewHolder, BaseMixedGridItemViewModel>();
                bindingSet.Bind(_nameTextView).To(vm => vm.Name);
                bindingSet.Bind<MixedGridItemViewHolder>(this).For(v => v.ImageData).To(vm => vm.ImageData);
                bindingSet.Apply();
            });
        }

        public byte[] ImageData
        {
            get => _imageData;
            set
            {
                _imageData = value;
                if (value != null)
                {
                    // The target size is the PixelsFromDP result for 300, cast to int, which drops
                    // any fraction; for example, 787.5 becomes 787. The same value is used for
                    // both width and height.
                    var bitmapSize = (int)_context.PixelsFromDP(300);
                    // ImageHelper decodes against the bounded width and height rather than the
                    // full array size, which keeps grid bitmaps bounded in memory.
                    var bitmap = ImageHelper.DecodeBitmapForSize(value, bitmapSize, bitmapSize);
                    _imageView.SetImageBitmap(bitmap);
                    _imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
                }
                else
                {
                    this._imageView.SetImageDrawable(_context.DrawableForName("vessel_placeholder"));
                    // CenterInside shows the whole placeholder and only scales it down, unlike the
                    // CenterCrop used for real photos.
                    this._imageView.SetScaleType(ImageView.ScaleType.CenterInside);
                }
            }
        }
    }
}
