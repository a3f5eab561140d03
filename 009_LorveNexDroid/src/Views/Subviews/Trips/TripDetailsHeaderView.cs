/*
 * Builds a trip header entirely in code: a travel-mode icon on the left, a bold single-line trip
 * name to its right with a grey date-and-distance subtitle beneath, and a blue edit label pinned
 * to the right edge. Callers push data through the TripMode, TripName, TripDate and TripDistance
 * properties, whose setters store the value and refresh the matching view at once. Taps on the
 * edit label run EditCommand; the click handler is hooked in Initialize, hooked again on attach
 * and unhooked on detach.
 */
using System;
using System.Windows.Input;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content.Resources;
using JalvoTro.Shared.Enums;
using LorveNex.Droid.Extensions;
using LorveNex.Droid.UI.Text.Spans;

namespace LorveNex.Droid.Views.Subviews.Trips
{
    public class TripDetailsHeaderView : RelativeLayout
    {
        private TextView _tripNameTextView;
        private TextView _subtitleTextView;
        private TextView _editTextView;
        private ImageView _modeImageView;

        /// <summary>
        /// Backing fields for the subtitle; both are read together by SetSubtitleText whenever
        /// either property changes.
        /// </summary>
        private DateTimeOffset _tripDate;
        private double? _tripDistance;

        public ICommand EditCommand { get; set; }

        public TripDetailsHeaderView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected TripDetailsHeaderView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Order matters: the icon gets its generated Id and is added first so the name's RightOf
        /// rule can refer to it, and the subtitle's AlignLeft and Below rules in turn refer to the
        /// name's Id.
        /// </summary>
        private void Initialize()
        {
            this.SetBackgroundColor(Color.White);

            int padding = (int)Context.PixelsFromDP(10);
            this.SetPadding(padding, padding, padding, padding);

            _modeImageView = new ImageView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent)
            };
            _modeImageView.SetScaleType(ImageView.ScaleType.FitCenter);
            AddView(_modeImageView);

            var tripNameParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            tripNameParams.AddRule(LayoutRules.RightOf, _modeImageView.Id);
            // The 150 right margin is in raw pixels, while the left margin is converted from 8 dp.
            tripNameParams.SetMargins((int)Context.PixelsFromDP(8), 0, 150, 0); // Also make space for the edit button
            _tripNameTextView = new TextView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = tripNameParams,
                Ellipsize = TextUtils.TruncateAt.End
            };
            // With one line and end ellipsizing, a long name is cut with an ellipsis instead of
            // wrapping under the edit label.
            _tripNameTextView.SetMaxLines(1);
            _tripNameTextView.SetTextColor(Color.Black);
            _tripNameTextView.SetTextSize(ComplexUnitType.Sp, 20);
            _tripNameTextView.SetTypeface(null, TypefaceStyle.Bold);
            AddView(_tripNameTextView);

            var subtitleParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            subtitleParams.AddRule(LayoutRules.AlignLeft, _tripNameTextView.Id);
            subtitleParams.AddRule(LayoutRules.Below, _tripNameTextView.Id);
            _subtitleTextView = new TextView(Context)
            {
                LayoutParameters = subtitleParams
            };
            _subtitleTextView.SetTextColor(Color.Rgb(120, 120, 120));
            _subtitleTextView.SetTextSize(ComplexUnitType.Sp, 17);
            AddView(_subtitleTextView);

            var editParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            editParams.AddRule(LayoutRules.AlignParentRight);
            editParams.AddRule(LayoutRules.CenterVertical);
            editParams.SetMargins(0, 0, (int)Context.PixelsFromDP(8), 0);

            var typeface = Typeface.CreateFromAsset(Context.Assets, "FontAwesome5-Solid.otf");
            var editText = "pencil-alt Edit Trip";
            var spannableString = new SpannableString(editText);
            // The asset typeface is applied only to the first ten characters, the length of
            // "pencil-alt"; ExclusiveExclusive keeps both spans from growing if text is later
            // inserted at their edges.
            spannableString.SetSpan(new CustomTypefaceSpan(typeface), 0, "pencil-alt".Length, SpanTypes.ExclusiveExclusive);
            spannableString.SetSpan(new ForegroundColorSpan(Color.Blue), 0, editText.Length, SpanTypes.ExclusiveExclusive);

            _editTextView = new TextView(Context);
            _editTextView.SetTextColor(Color.Blue);
            _editTextView.LayoutParameters = editParams;
            _editTextView.TextFormatted = spannableString;
            _editTextView.Click += EditClicked;
            AddView(_editTextView);
        }

        private void EditClicked(object sender, EventArgs e)
        {
            // A null EditCommand, or one whose CanExecute(null) returns false, makes the tap do
            // nothing.
            if (EditCommand?.CanExecute(null) ?? false)
            {
                EditCommand.Execute(null);
            }
        }

        private void TripNameSet(string newName)
        {
            // Blank or whitespace names leave the label's previous text in place, although the
            // TripName setter has already stored the blank value in _tripName.
            if (string.IsNullOrWhiteSpace(newName))
                return;

            _tripNameTextView.Text = newName;
        }

        private void SetSubtitleText()
        {
            if (TripDistance.HasValue)
            {
                // Distance is rounded to one decimal, so 3.46 shows as 3.5, and the unit is always
                // "Miles"; until TripDate is set, the date part formats the default DateTimeOffset
                // value.
                _subtitleTextView.Text = $"{TripDate.ToString("MMMM d, yyyy")} • {Math.Round(TripDistance.Value, 1)} Miles";
            }
            else
            {
                _subtitleTextView.Text = TripDate.ToString("MMMM d, yyyy") ?? "";
            }
        }

        private void TripModeSet(TripMode? mode)
        {
            if (mode.HasValue)
            {
                // Only OnFoot has an icon; every other mode, and a null mode, clears the image.
                switch (mode.Value)
                {
                    case JalvoTro.Shared.Enums.TripMode.OnFoot:
                        _modeImageView.SetImageDrawable(ResourcesCompat.GetDrawable(Context.Resources, Resource.Drawable.fishing_rod_icon, null));
                        break;

                    default:
                        _modeImageView.SetImageDrawable(null);
                        break;
                }
            }
            else
            {
                _modeImageView.SetImageDrawable(null);
            }

            Invalidate();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Removing before adding keeps exactly one subscription, since Initialize has already
            // hooked the handler before the first attach.
            if (_editTextView != null)
            {
                _editTextView.Click -= EditClicked;
                _editTextView.Click += EditClicked;
            }
        }

        /// <summary>
        /// Unhooks the click handler; it is hooked again when the view is re-attached.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            if (_editTextView != null)
            {
                _editTextView.Click -= EditClicked;
            }
        }

        private TripMode? _tripMode;
        public TripMode? TripMode
        {
            get => _tripMode;
            // The field is assigned before TripModeSet runs, and that same value is passed in.
            set => TripModeSet(_tripMode = value);
        }

        private string _tripName;
        public string TripName
        {
            get => _tripName;
            set => TripNameSet(_tripName = value);
        }

        /// <summary>
        /// Setting either TripDate or TripDistance rebuilds the whole subtitle, so the two can be
        /// set in any order.
        /// </summary>
        public DateTimeOffset TripDate
        {
            get => _tripDate;
            set
            {
                _tripDate = value;
                SetSubtitleText();
            }
        }

        public double? TripDistance
        {
            get => _tripDistance;
            set
            {
                _tripDistance = value;
                SetSubtitleText();
            }
        }
    }
}
