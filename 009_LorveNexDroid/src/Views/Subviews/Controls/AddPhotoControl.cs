/*
 * A white, 180-pixel-high, tappable photo slot. It stacks a full-size image view over a centred
 * camera glyph and an "Add Photo" label. Setting ImageData or PlaceholderImagePath re-runs
 * UpdateImage, which shows the decoded bytes first, else the named drawable placeholder, else a
 * cleared image with the glyph and label visible. A tap runs EditPhotoCommand while ImageData is
 * null and ViewPhotoCommand once bytes exist. The owner supplies the data and commands; the
 * control only renders them and routes taps.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelraRio.Common.Models.Enums;
using FFImageLoading.Cross;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.Helpers;
using Plugin.CurrentActivity;
using System;
using System.Windows.Input;

namespace LorveNex.Droid.Views.Subviews.Controls
{
    public class AddPhotoControl : RelativeLayout
    {
        private MvxCachedImageView _imageView;
        private TextView _addPhotoTextView;
        private TextView _cameraTextView;
        private byte[] _imageData;
        private string _placeholderImagePath;

        public ICommand ViewPhotoCommand { get; set; }
        public ICommand EditPhotoCommand { get; set; }
        /// <summary>
        /// Backing value for ScaleType, defaulting to FitCenter; Initialize applies it to the image
        /// view when the view is built.
        /// </summary>
        private ImageView.ScaleType _scaleType = ImageView.ScaleType.FitCenter;
        public ImageScalingType ScaleType
        {
            // Any scale type other than CenterCrop reads back as AspectFit.
            get => ImageView.ScaleType.CenterCrop.Equals(_scaleType) ? ImageScalingType.AspectFill : ImageScalingType.AspectFit;
            set
            {
                // Enum values other than the two handled leave _scaleType unchanged, so the setter
                // just re-applies the previous type.
                switch (value)
                {
                    case ImageScalingType.AspectFill:
                        _scaleType = ImageView.ScaleType.CenterCrop;
                        break;
                    case ImageScalingType.AspectFit:
                        _scaleType = ImageView.ScaleType.FitCenter;
                        break;
                }

                _imageView?.SetScaleType(_scaleType);
            }
        }

        public AddPhotoControl(Context context) : base(context)
        {
            Initialize();
        }

        public AddPhotoControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public AddPhotoControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Android layout sizes are in pixels, so 180 is not scaled for screen density; a
            // parent that supplies its own layout parameters replaces these.
            this.LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, 180);
            this.SetBackgroundColor(Color.White);

            var linearLayout = new LinearLayout(Context)
            {
                LayoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent),
                Orientation = Orientation.Vertical,
            };

            linearLayout.SetGravity(GravityFlags.Center);

            AddView(linearLayout);

            // The glyph's typeface is loaded from the current activity's assets rather than from
            // this control's Context, once for each control constructed.
            _cameraTextView = new TextView(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                Text = "camera",
                TextSize = 50,
                Typeface = Typeface.CreateFromAsset(CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf")
            };
            _cameraTextView.SetTextColor(Color.Black);

            _addPhotoTextView = new TextView(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                Text = "Add Photo",
                TextSize = 20
            };
            _addPhotoTextView.SetTextColor(Color.Argb(255, 150, 150, 150));

            linearLayout.AddView(_cameraTextView);
            linearLayout.AddView(_addPhotoTextView);

            // Added after the linear layout, so in this RelativeLayout the image draws on top of
            // the text. Images are downsampled to the screen width in pixels.
            _imageView = new MvxCachedImageView(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent),
                DownsampleWidth = Context.Resources.DisplayMetrics.WidthPixels
            };

            _imageView.SetScaleType(_scaleType);

            AddView(_imageView);

            // The whole control is the tap target; there is no separate button.
            Click += ViewClicked;
        }

        /// <summary>
        /// Routing looks only at ImageData, so a control showing just a placeholder still counts as
        /// empty and a tap on it runs EditPhotoCommand.
        /// </summary>
        private void ViewClicked(object sender, EventArgs e)
        {
            if (ImageData == null)
            {
                EditClickHandler(sender, e);
            }
            else // has a photo
            {
                ViewPhotoCommand?.Execute(null);
            }
        }

        private void EditClickHandler(object sender, EventArgs e)
        {
            EditPhotoCommand?.Execute(null);
        }

        private void HideCameraText()
        {
            _addPhotoTextView.Visibility = ViewStates.Gone;
            _cameraTextView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Priority example: if bytes and a path are both set, the bytes are shown. If the bytes
        /// are null and the path is whitespace-only, the empty state is shown.
        /// </summary>
        private void UpdateImage()
        {
            if (ImageData != null)
                ShowImageData();
            else if (!String.IsNullOrWhiteSpace(PlaceholderImagePath))
                ShowPlaceholderImage();
            else
                ShowEmptyState();
        }

        private void ShowPlaceholderImage()
        {
            var drawable = ViewExtensions.DrawableForName(Context, _placeholderImagePath);
            _imageView.SetImageDrawable(drawable);
            HideCameraText();
        }

        private void ShowEmptyState()
        {
            // Clearing the bitmap removes any earlier photo or placeholder, so the glyph and label
            // underneath become visible again.
            _imageView.SetImageBitmap(null);
            ShowCameraText();
        }

        private void ShowImageData()
        {
            // Both target dimensions are the screen width. For example, on a 1080-pixel-wide
            // screen the bytes are decoded for a 1080x1080 box, on the calling thread.
            var bitmap = ImageHelper.DecodeBitmapForSize(_imageData, Context.Resources.DisplayMetrics.WidthPixels, Context.Resources.DisplayMetrics.WidthPixels);
            _imageView.SetImageBitmap(bitmap);
            HideCameraText();
        }

        private void ShowCameraText()
        {
            _addPhotoTextView.Visibility = ViewStates.Visible;
            _cameraTextView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Every assignment, even of the same array, triggers a fresh decode. Assigning null falls
        /// back to the placeholder or the empty state.
        /// </summary>
        public byte[] ImageData
        {
            get => _imageData;
            set
            {
                _imageData = value;
                UpdateImage();
            }
        }
        /// <summary>
        /// Changing the path while ImageData is non-null decodes the bytes again; the placeholder
        /// only appears once ImageData is null.
        /// </summary>
        public string PlaceholderImagePath
        {
            get => _placeholderImagePath;
            set
            {
                _placeholderImagePath = value;
                UpdateImage();
            }
        }
    }
}
