/*
 * Shows one connected-device row: a name bound to DisplayName and an icon chosen by drawable name.
 * The holder is itself a binding target, so when the view model's ImageName changes, the binding
 * calls the ImageName setter below, which swaps the drawable. The icon background is white, and
 * the check glyph is visible on every row because this holder keeps no selection state.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using JalvoTro.Shared.Enums;
using PelraRio.Common.ViewModels.Common;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using AndroidX.Core.Content.Resources;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Plugin.CurrentActivity;

namespace LorveNex.Droid.UI.Adapter.FishMode.ViewHolders
{
    public class ConnectedDeviceViewHolder : MvxRecyclerViewHolder
    {
        private readonly ImageView _imageView;
        private readonly TextView _checkTextView;
        private readonly TextView _modeTextView;
        private readonly View _imageBackgroundView;
        private readonly Context _context;
        private string _imageName;

        public ConnectedDeviceViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _context = itemView.Context;
            _imageBackgroundView = itemView.FindViewById<View>(Resource.Id.trip_mode_check_background_view);
            _imageView = itemView.FindViewById<ImageView>(Resource.Id.trip_mode_check_image);
            _checkTextView = itemView.FindViewById<TextView>(Resource.Id.trip_mode_check_text);
            _modeTextView = itemView.FindViewById<TextView>(Resource.Id.trip_mode_name_text);
            _imageBackgroundView.SetBackgroundColor(Color.White);
            // The check text is drawn with an icon font loaded from the current activity's assets,
            // so CrossCurrentActivity must hold an activity whenever a row is created.
            _checkTextView.Typeface = Typeface.CreateFromAsset(CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf");
            _checkTextView.Visibility = ViewStates.Visible;

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<ConnectedDeviceViewHolder, ConnectedDeviceItemViewModel>();
                // Binding to the holder itself, rather than to a view, routes each ImageName
                // change through the custom setter.
                bindingSet.Bind<ConnectedDeviceViewHolder>(this).For(v => v.ImageName).To(vm => vm.ImageName);
                bindingSet.Bind(_modeTextView).To(vm => vm.DisplayName);
                bindingSet.Apply();
            });
        }

        public string ImageName
        {
            get => _imageName;
            set
            {
                _imageName = value;
                // Stores the name first, then resolves the drawable through the DrawableForName
                // extension using this row's own context and replaces the icon.
                _imageView.SetImageDrawable(_context.DrawableForName(value));
            }
        }
    }
}
