/*
 * Renders one trip-mode choice: the mode's display name, a check glyph shown only while selected,
 * and an icon chosen by switching on the TripMode enum. The holder itself is the binding target
 * for IsSelected and TripMode, so view-model changes reach the views through those setters.
 * Bindings are attached once, via DelayBind, when the first DataContext is set. Reusing a holder
 * for another item re-sends the bound values through the same setters.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using JalvoTro.Shared.Enums;
using PelraRio.Common.ViewModels.Common;
using AndroidX.Core.Content.Resources;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Plugin.CurrentActivity;

namespace LorveNex.Droid.UI.Adapter.FishMode.ViewHolders
{
    public class StartTripModeViewHolder : MvxRecyclerViewHolder
    {
        private readonly ImageView _imageView;
        private readonly TextView _checkTextView;
        private readonly TextView _modeTextView;
        private readonly Context _context;
        private bool _isSelected;
        private TripMode _tripMode;

        public StartTripModeViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _context = itemView.Context;
            _imageView = itemView.FindViewById<ImageView>(Resource.Id.trip_mode_check_image);
            _checkTextView = itemView.FindViewById<TextView>(Resource.Id.trip_mode_check_text);
            _modeTextView = itemView.FindViewById<TextView>(Resource.Id.trip_mode_name_text);
            // The check text needs an icon font taken from the current activity's assets, so a
            // current activity must exist when the holder is constructed.
            _checkTextView.Typeface = Typeface.CreateFromAsset(CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf");

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<StartTripModeViewHolder, TripModeItemViewModel>();
                bindingSet.Bind<StartTripModeViewHolder>(this).For(v => v.IsSelected).To(vm => vm.IsSelected);
                // TripMode is bound to the holder, not to the image view, because the icon is
                // derived from the enum in the setter rather than bound directly.
                bindingSet.Bind<StartTripModeViewHolder>(this).For(v => v.TripMode).To(vm => vm.TripMode);
                bindingSet.Bind(_modeTextView).To(vm => vm.TripModeName);
                bindingSet.Apply();
            });
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Invisible keeps the check's layout space, so toggling selection does not shift
                // the row.
                _checkTextView.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Only Motor, OnFoot and Paddle set an icon; any other mode leaves the image as it was,
        /// which on a recycled row is the previous row's icon.
        /// </summary>
        public TripMode TripMode
        {
            get => _tripMode;
            set
            {
                _tripMode = value;
                switch (value)
                {
                    case TripMode.Motor:
                        // The drawable is fetched with a null theme, so it resolves without theme
                        // attributes. Motor maps to ic_boat, OnFoot to fish_icon_v5 and Paddle to
                        // ic_kayak.
                        _imageView.SetImageDrawable(ResourcesCompat.GetDrawable(_context.Resources, Resource.Drawable.ic_boat, null));
                        break;
                    case TripMode.OnFoot:
                        _imageView.SetImageDrawable(ResourcesCompat.GetDrawable(_context.Resources, Resource.Drawable.fish_icon_v5, null));
                        break;
                    case TripMode.Paddle:
                        _imageView.SetImageDrawable(ResourcesCompat.GetDrawable(_context.Resources, Resource.Drawable.ic_kayak, null));
                        break;
                }
            }
        }
    }
}
