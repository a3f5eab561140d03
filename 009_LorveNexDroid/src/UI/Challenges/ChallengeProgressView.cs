/*
 * Builds the challenge progress block in code as a vertical LinearLayout holding a header, a
 * horizontal ProgressBar, the count text and an initially hidden button. Its properties write
 * straight into those child views. CompletionPercent is clamped and scaled to the bar's 0 to 100
 * range. The button's click goes to whatever ViewCatchesCommand holds at that moment.
 */
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace LorveNex.Droid.UI.Challenges
{
    /// <summary>
    /// A challenge's progress: a header, a bar filled to CompletionPercent (a fraction, 1 being
    /// complete), the count label and a button that runs ViewCatchesCommand.
    /// </summary>
    public class ChallengeProgressView : LinearLayout
    {
        TextView _headerTextView;
        ProgressBar _progressBar;
        TextView _countTextView;
        Button _viewCatchesButton;
        /// <summary>
        /// The value as last set, unclamped; the bar shows the clamped and scaled version.
        /// </summary>
        double _completionPercent;
        Color _progressBarColor;

        /// <summary>
        /// Read at click time, so it can be set or swapped after the view is built.
        /// </summary>
        public ICommand ViewCatchesCommand { get; set; }

        public ChallengeProgressView(Context context) : base(context)
        {
            Initialize();
        }

        public ChallengeProgressView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;

            _headerTextView = new TextView(Context) { Text = "Progress", TextSize = 18 };
            _headerTextView.SetTypeface(_headerTextView.Typeface, TypefaceStyle.Bold);
            AddView(_headerTextView);

            // The horizontal style attribute gives a bar instead of a spinner. Max 100 matches the
            // scaling in CompletionPercent.
            _progressBar = new ProgressBar(Context, null, Android.Resource.Attribute.ProgressBarStyleHorizontal) { Max = 100 };
            AddView(_progressBar);

            _countTextView = new TextView(Context);
            AddView(_countTextView);

            _viewCatchesButton = new Button(Context)
            {
                Text = "View Catches",
                Visibility = ViewStates.Gone,
            };
            _viewCatchesButton.Click += (sender, e) =>
            {
                // A null command, or one whose CanExecute returns false, makes the tap do nothing.
                // Both calls pass null as the parameter.
                if (ViewCatchesCommand?.CanExecute(null) ?? false)
                    ViewCatchesCommand.Execute(null);
            };
            AddView(_viewCatchesButton);
        }

        public double CompletionPercent
        {
            get => _completionPercent;
            set
            {
                _completionPercent = value;
                // The value is clamped to 0 to 1, scaled, then truncated: 0.456 gives 45, 1.3
                // gives 100 and -0.2 gives 0.
                _progressBar.Progress = (int)(System.Math.Min(1, System.Math.Max(0, value)) * 100);
            }
        }

        public Color ProgressBarColor
        {
            get => _progressBarColor;
            set
            {
                _progressBarColor = value;
                // SrcIn keeps the drawable's shape and paints it in the given colour. With no
                // progress drawable, the colour is still stored but nothing changes on screen.
                _progressBar.ProgressDrawable?.SetColorFilter(value, PorterDuff.Mode.SrcIn);
            }
        }

        public string CountLabelText
        {
            get => _countTextView.Text;
            set => _countTextView.Text = value;
        }

        public bool ShowViewCatchesButton
        {
            get => _viewCatchesButton.Visibility == ViewStates.Visible;
            // The button starts Gone, so it appears only after this is set to true.
            set => _viewCatchesButton.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }

        public bool ShowHeader
        {
            get => _headerTextView.Visibility == ViewStates.Visible;
            set => _headerTextView.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
