/*
 * Builds a challenge card in code instead of from a layout. Both constructors call Initialize,
 * which stacks an image, a bold title, the dates and a status row in a vertical LinearLayout
 * inside the card. The public properties pass straight through to those child views, so each set
 * shows at once. The image can come from a path or a stream factory, both handed to
 * MvxCachedImageView.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using FFImageLoading.Cross;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.UI.Challenges
{
    /// <summary>
    /// A challenge's card: its image, title and dates, a status dot with its text, and an
    /// "Accepted" label shown once the user takes part.
    /// </summary>
    public class ChallengeCardView : CardView
    {
        MvxCachedImageView _imageView;
        TextView _titleTextView;
        TextView _datesTextView;
        StatusDot _statusDot;
        TextView _statusTextView;
        TextView _acceptedTextView;

        public ChallengeCardView(Context context) : base(context)
        {
            Initialize();
        }

        public ChallengeCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            var content = new LinearLayout(Context) { Orientation = Orientation.Vertical };

            _imageView = new MvxCachedImageView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, (int)Context.PixelsFromDP(150)),
            };
            // CenterCrop fills the fixed box and trims whatever overflows, so pictures of any
            // shape keep their proportions.
            _imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            content.AddView(_imageView);

            _titleTextView = new TextView(Context) { TextSize = 18 };
            // Passing the current typeface keeps its family and only adds bold.
            _titleTextView.SetTypeface(_titleTextView.Typeface, TypefaceStyle.Bold);
            content.AddView(_titleTextView);

            _datesTextView = new TextView(Context);
            content.AddView(_datesTextView);

            var statusRow = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            var dotSize = (int)Context.PixelsFromDP(10);
            // The dot is 10 dp square and centred vertically against the status text beside it.
            _statusDot = new StatusDot(Context) { LayoutParameters = new LinearLayout.LayoutParams(dotSize, dotSize) { Gravity = GravityFlags.CenterVertical } };
            statusRow.AddView(_statusDot);
            _statusTextView = new TextView(Context);
            statusRow.AddView(_statusTextView);
            _acceptedTextView = new TextView(Context)
            {
                Text = "Accepted",
                Visibility = ViewStates.Gone,
            };
            statusRow.AddView(_acceptedTextView);
            content.AddView(statusRow);

            // The card holds a single child, the vertical column, which orders and sizes
            // everything else.
            AddView(content);
        }

        public string Title
        {
            get => _titleTextView.Text;
            set => _titleTextView.Text = value;
        }

        public string Dates
        {
            get => _datesTextView.Text;
            set => _datesTextView.Text = value;
        }

        public string StatusText
        {
            get => _statusTextView.Text;
            set => _statusTextView.Text = value;
        }

        public Color StatusColor
        {
            get => _statusDot.DotColor;
            set => _statusDot.DotColor = value;
        }

        public string ImagePath
        {
            get => _imageView.ImagePath;
            set => _imageView.ImagePath = value;
        }

        /// <summary>
        /// Lets the image come from a stream factory that receives a cancellation token instead of
        /// from a path.
        /// </summary>
        public Func<CancellationToken, Task<Stream>> ImageStream
        {
            get => _imageView.ImageStream;
            set => _imageView.ImageStream = value;
        }

        public bool ShowAccepted
        {
            get => _acceptedTextView.Visibility == ViewStates.Visible;
            // Gone is used instead of Invisible, so a hidden label leaves no gap in the status
            // row. The getter reads the view's state back.
            set => _acceptedTextView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
