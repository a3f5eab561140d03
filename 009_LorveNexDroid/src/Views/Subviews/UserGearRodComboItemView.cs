/*
 * Lays out one gear row in code. Initialize, run by both constructors, puts a fixed 50 dp square
 * image beside a vertical stack holding a bold name over a plain description. It uses 8 dp of
 * padding around the row and between the image and the text. SetContent then fills those three
 * views from a view model and decodes the photo bytes synchronously on the calling thread each
 * time it is called.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.Extensions;
using PelraRio.Common.ViewModels.ListItems;

namespace LorveNex.Droid.Views.Subviews
{
    /// <summary>
    /// One rod combo as a row: its photo, name and description.
    /// </summary>
    public class UserGearRodComboItemView : LinearLayout
    {
        ImageView _imageView;
        TextView _nameTextView;
        TextView _descriptionTextView;

        public UserGearRodComboItemView(Context context) : base(context)
        {
            Initialize();
        }

        public UserGearRodComboItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Horizontal;
            var pad = (int)Context.PixelsFromDP(8);
            SetPadding(pad, pad, pad, pad);

            var imageSize = (int)Context.PixelsFromDP(50);
            _imageView = new ImageView(Context) { LayoutParameters = new LinearLayout.LayoutParams(imageSize, imageSize) };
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

        /// <summary>
        /// A combo without a photo shows no image.
        /// </summary>
        public void SetContent(UserGearRodComboItemViewModel item)
        {
            var imageData = item.ImageData;
            // A null or empty byte array sets the image to null, so a picture from an earlier item
            // never stays on the row. BitmapFactory.DecodeByteArray also returns null for bytes it
            // cannot decode, which leaves the image blank as well.
            _imageView.SetImageBitmap(imageData == null || imageData.Length == 0 ? null : BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length));
            _nameTextView.Text = item.Name;
            _descriptionTextView.Text = item.Description;
        }
    }
}
