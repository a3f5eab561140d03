/*
 * Renders one vessel choice: its name, a check glyph shown only while selected, and either the
 * vessel's photo decoded from raw bytes or a placeholder drawable. The holder itself is bound for
 * IsSelected and ImageData, so each view-model change runs a setter that updates the image view.
 * Bindings are attached once through DelayBind when the first DataContext is set.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Plugin.CurrentActivity;

namespace LorveNex.Droid.UI.Adapter.FishMode.ViewHolders
{
    public class StartTripVesselViewHolder : MvxRecyclerViewHolder
    {
        private readonly ImageView _imageView;
        private readonly TextView _checkTextView;
        private readonly TextView _nameTextView;
        private readonly Context _context;
        private bool _isSelected;
        private byte[] _imageData;

        public StartTripVesselViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _context = itemView.Context;
            _imageView = itemView.FindViewById<ImageView>(Resource.Id.start_trip_vessel_image);
            _checkTextView = itemView.FindViewById<TextView>(Resource.Id.start_trip_vessel_check_text);
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.start_trip_vessel_name_text);
            // The check text uses an icon font read from the current activity's assets, so an
            // activity must be current when rows are created.
            _checkTextView.Typeface = Typeface.CreateFromAsset(CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf");

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<StartTripVesselViewHolder, StartTripVesselItemViewModel>();
                bindingSet.Bind<StartTripVesselViewHolder>(this).For(v => v.IsSelected).To(vm => vm.IsSelected);
                bindingSet.Bind(_nameTextView).To(vm => vm.Name);
                bindingSet.Bind<StartTripVesselViewHolder>(this).For(v => v.ImageData).To(vm => vm.ImageData);
                bindingSet.Apply();
            });
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                _checkTextView.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public byte[] ImageData
        {
            get => _imageData;
            set
            {
                // Both branches set the scale type along with the image, so a recycled row never
                // keeps the previous row's scaling.
                _imageData = value;
                if (value != null)
                {
                    // Decodes the whole array at full resolution; BitmapFactory returns null for
                    // bytes it cannot decode, and the image view is then left with no bitmap.
                    var bitmap = BitmapFactory.DecodeByteArray(value, 0, value.Length);
                    _imageView.SetImageBitmap(bitmap);
                    // CenterCrop fills the square image area with the photo, cropping whichever
                    // dimension overflows.
                    _imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
                }
                else
                {
                    this._imageView.SetImageDrawable(_context.DrawableForName("vessel_placeholder"));
                    // Center shows the placeholder at its own size instead of stretching it the
                    // way CenterCrop would.
                    this._imageView.SetScaleType(ImageView.ScaleType.Center);
                }
            }
        }
    }
}
