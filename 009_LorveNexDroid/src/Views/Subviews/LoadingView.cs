/*
 * Builds a full-screen white vertical panel that stacks a progress spinner above a bold, centered
 * black caption, whose text callers set through SetTitle.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using static Android.Graphics.Paint;
namespace LorveNex.Droid.Views.Subviews
{
    public class LoadingView : LinearLayout
    {
        ProgressBar _progressBar;
        TextView _textView;


        /// <summary>
        /// Each of the three constructors calls Initialize, so the children exist whether the view
        /// is created in code or inflated from XML.
        /// </summary>
        public LoadingView(Context context) : base(context)
        {
            Initialize();
        }

        public LoadingView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public LoadingView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent)
            {
                Gravity = GravityFlags.Top
            };
            SetBackgroundColor(Color.White);
            // These values are raw pixels, not density-scaled; the 100 top pixels push the spinner
            // down from the top edge.
            SetPadding(25, 100, 25, 0);
            DrawViews();
        }

        private void DrawViews()
        {
            // The spinner is added before the caption, so the vertical orientation places it above
            // the text.
            _progressBar = new ProgressBar(Context);
            AddView(_progressBar);

            _textView = new TextView(Context)
            {
                TextSize = 18,
                TextAlignment = TextAlignment.Center,
                Gravity = GravityFlags.CenterHorizontal,
            };
            _textView.SetTypeface(_textView.Typeface, TypefaceStyle.Bold);
            _textView.SetTextColor(Color.Black);
            AddView(_textView);
        }
        /// <summary>
        /// This relies on _textView, which each constructor creates through Initialize.
        /// </summary>
        public void SetTitle(string title)
        {
            _textView.Text = title;
        }

    }
}
