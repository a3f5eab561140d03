/*
 * Builds the same kind of row as the rod combo view, also in code: 8 dp padding and a 50 dp square
 * image beside a bold name over a description. Here the image is shown through FFImageLoading's
 * MvxCachedImageView instead of being decoded from bytes in this class. Both constructors run
 * Initialize, and SetContent overwrites all three views, so one row can show one item after
 * another.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading.Cross;
using LorveNex.Droid.Extensions;
using PelraRio.Common.ViewModels.ListItems;

namespace LorveNex.Droid.Views.Subviews
{
    /// <summary>
    /// One tackle item as a row: its image, name and description.
    /// </summary>
    public class UserGearTackleItemView : LinearLayout
    {
        MvxCachedImageView _imageView;
        TextView _nameTextView;
        TextView _descriptionTextView;

        public UserGearTackleItemView(Context context) : base(context)
        {
            Initialize();
        }

        public UserGearTackleItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Horizontal;
            var pad = (int)Context.PixelsFromDP(8);
            SetPadding(pad, pad, pad, pad);

            var imageSize = (int)Context.PixelsFromDP(50);
            _imageView = new MvxCachedImageView(Context) { LayoutParameters = new LinearLayout.LayoutParams(imageSize, imageSize) };
            AddView(_imageView);

            var texts = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            texts.SetPadding(pad, 0, 0, 0);
            _nameTextView = new TextView(Context) { TextSize = 16 };
            _nameTextView.SetTypeface(_nameTextView.Typeface, TypefaceStyle.Bold);
            texts.AddView(_nameTextView);
            _descriptionTextView = new TextView(Context);
            texts.AddView(_descriptionTextView);
            AddView(texts);
        }

        public void SetContent(UserGearTackleItemViewModel item)
        {
            // The view model's image data goes straight to ImageStream, so loading, caching and
            // any decoding happen inside MvxCachedImageView rather than in this method.
            _imageView.ImageStream = item.ImageData;
            _nameTextView.Text = item.Name;
            _descriptionTextView.Text = item.Description;
        }
    }
}
