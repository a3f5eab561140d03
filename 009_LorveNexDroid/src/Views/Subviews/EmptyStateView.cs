/*
 * Builds the empty-list placeholder entirely in code. Both constructors run Initialize, which adds
 * four children in display order (image, title, flavour text, button) to a vertical, centred,
 * white layout. The Set methods then only fill those children, so they rely on Initialize having
 * already run in the constructor.
 */
using System.Windows.Input;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace LorveNex.Droid.Views.Subviews
{
    /// <summary>
    /// What a list shows while it has nothing: an image, a title, a line of flavour text and, once
    /// SetButtonText gives it a caption, a button that runs ActionCommand.
    /// </summary>
    public class EmptyStateView : LinearLayout
    {
        ImageView _imageView;
        TextView _titleTextView;
        TextView _flavorTextView;
        Button _actionButton;

        public ICommand ActionCommand { get; set; }

        public EmptyStateView(Context context) : base(context)
        {
            Initialize();
        }

        public EmptyStateView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            // Asks to fill the parent in both directions. A parent that adds this view with its
            // own layout parameters replaces these.
            LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            SetGravity(GravityFlags.Center);
            SetBackgroundColor(Color.White);
            // The padding is in raw pixels, not dp: 100 px at the top, 25 px at each side and none
            // at the bottom.
            SetPadding(25, 100, 25, 0);

            _imageView = new ImageView(Context);
            AddView(_imageView);

            _titleTextView = new TextView(Context)
            {
                TextSize = 18,
                Gravity = GravityFlags.CenterHorizontal,
            };
            _titleTextView.SetTypeface(_titleTextView.Typeface, TypefaceStyle.Bold);
            _titleTextView.SetTextColor(Color.Black);
            AddView(_titleTextView);

            _flavorTextView = new TextView(Context)
            {
                Gravity = GravityFlags.CenterHorizontal,
            };
            _flavorTextView.SetTextColor(Color.Gray);
            AddView(_flavorTextView);

            // Hidden until a caption is set.
            _actionButton = new Button(Context)
            {
                Visibility = ViewStates.Gone,
            };
            _actionButton.Click += (sender, e) =>
            {
                // ActionCommand is read at click time, not when the handler is wired, so it may be
                // set or swapped at any moment. With no command, or with one whose
                // CanExecute(null) is false, a click does nothing.
                if (ActionCommand?.CanExecute(null) ?? false)
                    ActionCommand.Execute(null);
            };
            AddView(_actionButton);
        }

        public void SetImage(int drawableId)
        {
            _imageView.SetImageResource(drawableId);
        }

        public void SetTitle(string title)
        {
            _titleTextView.Text = title;
        }

        public void SetFlavorText(string text)
        {
            _flavorTextView.Text = text;
        }

        public void SetButtonText(string text)
        {
            _actionButton.Text = text;
            _actionButton.Visibility = ViewStates.Visible;
        }
    }
}
