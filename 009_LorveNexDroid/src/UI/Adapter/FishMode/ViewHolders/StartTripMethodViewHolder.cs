/*
 * Renders one trip-method choice: the method name, an icon chosen by drawable name and a check
 * glyph that appears only while the item is selected. The holder itself is the target for the
 * IsSelected and ImageName bindings, so each view-model change runs a setter that updates the
 * views. All bindings are created once, through DelayBind, when the first DataContext arrives.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.Common;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Plugin.CurrentActivity;

namespace LorveNex.Droid.UI.Adapter.FishMode.ViewHolders
{
    public class StartTripMethodViewHolder : MvxRecyclerViewHolder
    {
        private readonly ImageView _imageView;
        private readonly TextView _checkTextView;
        private readonly TextView _modeTextView;
        private readonly Context _context;
        /// <summary>
        /// Backing field for IsSelected; the check text's visibility is the only visible sign of
        /// selection.
        /// </summary>
        private bool _isSelected;
        private string _imageName;

        public StartTripMethodViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _context = itemView.Context;
            _imageView = itemView.FindViewById<ImageView>(Resource.Id.trip_mode_check_image);
            _checkTextView = itemView.FindViewById<TextView>(Resource.Id.trip_mode_check_text);
            _modeTextView = itemView.FindViewById<TextView>(Resource.Id.trip_mode_name_text);
            // The check text uses an icon font loaded from the current activity's assets, so an
            // activity must be current when rows are built.
            _checkTextView.Typeface = Typeface.CreateFromAsset(CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf");

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<StartTripMethodViewHolder, TripMethodItemViewModel>();
                bindingSet.Bind<StartTripMethodViewHolder>(this).For(v => v.IsSelected).To(vm => vm.IsSelected);
                bindingSet.Bind<StartTripMethodViewHolder>(this).For(v => v.ImageName).To(vm => vm.ImageName);
                bindingSet.Bind(_modeTextView).To(vm => vm.TripMethodName);
                bindingSet.Apply();
            });
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Uses Invisible rather than Gone, so the check keeps its space in the layout and
                // the row's other views do not move when selection toggles.
                _checkTextView.Visibility = value ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public string ImageName
        {
            get => _imageName;
            set
            {
                _imageName = value;
                // Resolves the icon by name through DrawableForName on the row's context each time
                // the bound name changes.
                _imageView.SetImageDrawable(_context.DrawableForName(value));
            }
        }
    }
}
