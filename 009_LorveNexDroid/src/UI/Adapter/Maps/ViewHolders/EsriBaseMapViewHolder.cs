/*
 * Shows one base-map choice in a recycled list. The view model supplies its image name, display
 * name, availability and selection state, and the holder turns those into visuals. The bound
 * IsSelected and IsAvailable setters restyle the row as values arrive, so the row always reflects
 * the current data even after the view is reused.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode.ListItems.MapLayers;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using FFImageLoading;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace LorveNex.Droid.UI.Adapter.Maps.ViewHolders
{
    public class EsriBaseMapViewHolder : MvxRecyclerViewHolder
    {
        /// <summary>
        /// Taken from the item view so the selected-state background drawable can be resolved from
        /// its resources.
        /// </summary>
        Context _context = null;
        /// <summary>
        /// Opaque RGB color for the name text of the selected entry; unselected rows fall back to
        /// black.
        /// </summary>
        private readonly Color _selectedColor = new Color(81, 135, 239);
        private ImageView _imageView = null;
        private RelativeLayout _premiumButtonContainer = null;
        private TextView _nameTextView = null;
        private bool _isSelected = false;
        private bool _isAvailable = false;

        public EsriBaseMapViewHolder(View itemView, IMvxAndroidBindingContext bindingContext) : base(itemView, bindingContext)
        {
            _context = itemView.Context;
            _imageView = itemView.FindViewById<ImageView>(Resource.Id.imageView);
            _premiumButtonContainer = itemView.FindViewById<RelativeLayout>(Resource.Id.premiumButtonContainer);
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.nameTextView);

            // Bindings are deferred until a data context is attached, so the views looked up above
            // must already exist when this runs.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<EsriBaseMapViewHolder, EsriBaseMapItemViewModel>();

                // "DrawableName" is a named custom target: the image file name from the view model
                // is applied through it rather than as an image source.
                set.Bind(_imageView).For("DrawableName").To(vm => vm.ImageFileName);
                set.Bind(_nameTextView).To(vm => vm.Name);
                set.Bind(this).For(v => v.IsAvailable).To(vm => vm.FeatureIsAvailable);
                set.Bind(this).For(v => v.IsSelected).To(vm => vm.IsSelected);

                set.Apply();
            });
        }

        public bool IsSelected 
        { 
            get => _isSelected;
            set
            {
                _isSelected = value;

                // Both branches set the same three properties (background, text color, weight), so
                // a reused row never keeps the highlight of the entry it showed before.
                if (value)
                {
                    _imageView.Background = ResourcesCompat.GetDrawable(_context.Resources, Resource.Drawable.menu_picker_background, null);
                    _nameTextView.SetTextColor(_selectedColor);
                    _nameTextView.SetTypeface(_nameTextView.Typeface, TypefaceStyle.Bold);
                }
                else
                {
                    _imageView.Background = null;
                    _nameTextView.SetTextColor(Color.Black);
                    _nameTextView.SetTypeface(_nameTextView.Typeface, TypefaceStyle.Normal);
                }
            }
        }

        public bool IsAvailable 
        { 
            get => _isAvailable; 
            set
            {
                _isAvailable = value;

                // The premium overlay is the inverse of availability: true hides it (Gone, taking
                // no space), false shows it over the entry.
                _premiumButtonContainer.Visibility = value ? ViewStates.Gone : ViewStates.Visible;
            }
        }
    }
}
