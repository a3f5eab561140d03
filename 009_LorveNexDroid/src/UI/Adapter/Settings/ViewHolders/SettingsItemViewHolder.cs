/*
 * Shows one settings row: a title, an optional drawable icon chosen by name and a subtitle. When
 * its value is "chevron-right", the subtitle is drawn with an icon font. Bound setters resolve the
 * icon name to a drawable resource and switch the subtitle's typeface. Both setters reset the row
 * fully, so a reused row shows only the current entry's data.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ListItems;
using FFImageLoading.Cross;
using Google.Android.Material.BottomSheet;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Settings.ViewHolders
{
    public class SettingsItemViewHolder : MvxRecyclerViewHolder
    {
        private ImageView _iconImageView = null;
        private TextView _titleTextView = null;
        private TextView _subtitleTextView = null;
        private Context _context = null;
        private string _imageName = null;
        private string _subtitle = null;
        private Typeface _subtitleTypeface = null;

        public SettingsItemViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            _context = itemView.Context;

            _iconImageView = itemView.FindViewById<ImageView>(Resource.Id.iconImageView);
            _titleTextView = itemView.FindViewById<TextView>(Resource.Id.titleTextView);
            _subtitleTextView = itemView.FindViewById<TextView>(Resource.Id.subtitleTextView);
            // The layout's own typeface, kept so the Subtitle setter can switch back to it after
            // using the icon font.
            _subtitleTypeface = _subtitleTextView.Typeface;

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<SettingsItemViewHolder, SettingsItemViewModel>();

                set.Bind(_titleTextView).To(vm => vm.Title);
                set.Bind(this).For(v => v.ImageName).To(vm => vm.Icon);
                set.Bind(this).For(v => v.Subtitle).To(vm => vm.Subtitle);
                
                set.Apply();
            });
        }

        public string ImageName
        {
            get => _imageName;
            set
            {
                _imageName = value;

                // Null, empty or whitespace names hide the icon; the early return keeps the hide
                // branch below from undoing a shown icon.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Names are lowercased before lookup, so "Settings_Gear" resolves the drawable
                    // named "settings_gear" in this app's package.
                    var id = _context.Resources.GetIdentifier(value.ToLower(), "drawable", _context.PackageName);

                    _iconImageView.SetImageResource(id);
                    _iconImageView.Visibility = ViewStates.Visible;

                    return;
                }

                // Clears the drawable as well as hiding the view, so a reused row cannot show a
                // previous icon.
                _iconImageView.SetImageDrawable(null);
                _iconImageView.Visibility = ViewStates.Gone;
            }
        }

        public string Subtitle 
        { 
            get => _subtitle; 
            set
            {
                _subtitle = value;

                // Only this exact, case-sensitive value switches to the icon font, loaded from the
                // application's assets.
                if (value == "chevron-right")
                {
                    _subtitleTextView.Typeface = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "MegaAwesomeFont5.otf");
                }
                else
                {
                    _subtitleTextView.Typeface = _subtitleTypeface;
                }

                // Other values restore the layout's original typeface, so a recycled row does not
                // keep the icon font.
                _subtitleTextView.Text = value;
            }
        }
    }
}
