/*
 * Provides an abstract white form row: a grey label with a trailing colon, an optional red
 * asterisk, a value text and a thin bottom divider, all inside one RelativeLayout. Subclasses
 * supply the styleable array and attribute indices, which ObtainStyledAttributes reads into the
 * properties before any child view exists, so those setters only store fields. Initialize then
 * builds the children from the fields, and afterwards the same public setters update the live
 * views.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.Views.Subviews.Controls.FormControls
{
    public abstract class BaseFormControl : LinearLayout
    {
        private const int _leftPadding = 20;
        private const int _rightPadding = 10;

        protected RelativeLayout ContentContainer;
        private TextView _labelTextView;
        private TextView _requiredIndicatorTextView;
        private TextView _valueTextView;
        private global::Android.Views.View _separator;

        private string _labelText;
        private string _valueText;
        private bool _isRequired;
        private bool _hideDivider;
        private bool _isEnabled;
        private bool _singleLine;

        /// <summary>
        /// Indices into StylableIds for each attribute; a subclass returns the matching entries of
        /// its own styleable resource.
        /// </summary>
        protected abstract int[] StylableIds { get; }
        protected abstract int IsRequiredAttrId { get; }
        protected abstract int LabelTextAttrId { get; }
        protected abstract int HideDividerAttrId { get; }
        protected abstract int SingleLineAttrId { get; }

        /// <summary>
        /// Without an attribute set nothing is read, so every property keeps its field default;
        /// SingleLine is then false, unlike the true default used when attributes are present.
        /// </summary>
        public BaseFormControl(Context context) : base(context)
        {
            Initialize();
        }

        public BaseFormControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
        }

        public BaseFormControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs);
        }

        /// <summary>
        /// Runs from Initialize before any child view exists, so each setter here only records its
        /// field; an override that skips this base call leaves these four at their field defaults.
        /// </summary>
        protected virtual void ObtainStyledAttributes(ref TypedArray array)
        {
            IsRequired = array.GetBoolean(IsRequiredAttrId, false);
            LabelText = array.GetString(LabelTextAttrId);
            HideDivider = array.GetBoolean(HideDividerAttrId, false);
            SingleLine = array.GetBoolean(SingleLineAttrId, true);
        }

        protected virtual void Initialize(IAttributeSet attrs = null)
        {
            if (attrs != null)
            {
                var array = Context.ObtainStyledAttributes(attrs, StylableIds, 0, 0);
                ObtainStyledAttributes(ref array);
                // Android pools typed arrays, so this one is recycled once all values are read;
                // the values already copied into fields stay valid.
                array.Recycle();
            }

            LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            Orientation = Orientation.Vertical;
            // SetPadding takes raw pixels, so these 20 and 10 are not scaled for screen density,
            // unlike the dp margins of the value view.
            SetPadding(_leftPadding, 0, _rightPadding, 0);
            SetBackgroundColor(Color.White);

            ContentContainer = new RelativeLayout(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent)
            };

            ContentContainer.SetPadding(0, 0, 25, 0);

            // A 2-pixel line across the full width; the AlignParentBottom rule added below still
            // applies because the separator holds this same params object.
            var lineParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, 2);
            _separator = new global::Android.Views.View(Context)
            {
                LayoutParameters = lineParameters,
                Visibility = HideDivider ? global::Android.Views.ViewStates.Invisible : global::Android.Views.ViewStates.Visible
            };

            lineParameters.AddRule(LayoutRules.AlignParentBottom);
            _separator.SetBackgroundColor(Color.Rgb(182, 182, 182));

            // The separator is added before the label and value, so those later children are drawn
            // above it where they overlap.
            AddView(ContentContainer);
            ContentContainer.AddView(_separator);

            _labelTextView = new TextView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent),
                TextSize = 18,
                Text = $"{_labelText}:",
                Gravity = global::Android.Views.GravityFlags.CenterVertical,
                Id = GenerateViewId()
            };

            _labelTextView.SetTextColor(Color.Rgb(150, 150, 150));

            var requiredTextViewParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            _requiredIndicatorTextView = new TextView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = requiredTextViewParams,
                TextSize = 14,
                Text = "*"
            };

            _requiredIndicatorTextView.SetPadding(0, 25, 0, 0);

            _requiredIndicatorTextView.SetTextColor(Color.Red);

            // The asterisk sits just right of the label with its top aligned to the label's top,
            // pushed down 25 pixels by its top padding.
            requiredTextViewParams.AddRule(LayoutRules.RightOf, _labelTextView.Id);
            requiredTextViewParams.AddRule(LayoutRules.AlignTop, _labelTextView.Id);

            // Attached here only when required at build time; later changes go through the
            // IsRequired setter, which adds or removes it.
            if (IsRequired)
            {
                ContentContainer.AddView(_requiredIndicatorTextView);
            }

            _valueTextView = new TextView(Context)
            {
                LayoutParameters = GetLayoutParamsForValueTextView(),
                Gravity = global::Android.Views.GravityFlags.CenterVertical,
                TextSize = 20
            };

            _valueTextView.SetTextColor(Color.Black);

            if (SingleLine)
            {
                _valueTextView.SetMaxLines(1);
                _valueTextView.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;
            }
            else
            {
                _valueTextView.SetMaxLines(int.MaxValue);
                _valueTextView.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;
            }

            ContentContainer.AddView(_labelTextView);
            ContentContainer.AddView(_valueTextView);
        }

        /// <summary>
        /// The anchor is decided once, while the view is built: with IsRequired true the value sits
        /// right of the asterisk, otherwise right of the label. Margins of 8 dp and 10 dp are
        /// converted to pixels for the current density.
        /// </summary>
        protected virtual RelativeLayout.LayoutParams GetLayoutParamsForValueTextView()
        {
            var valueTextViewParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent);

            valueTextViewParams.AddRule(LayoutRules.RightOf, IsRequired ? _requiredIndicatorTextView.Id : _labelTextView.Id);
            valueTextViewParams.SetMargins((int)Context.PixelsFromDP(8), 0, (int)Context.PixelsFromDP(10), 0);

            return valueTextViewParams;
        }

        /// <summary>
        /// Empty hook, called after every ValueText assignment, including one made before the value
        /// view exists.
        /// </summary>
        protected virtual void ValueTextChanged()
        {
        }

        public string LabelText
        {
            get => _labelText;
            set
            {
                _labelText = value;
                // A label "Name" shows as "Name:"; a null label shows just the colon.
                if (_labelTextView != null) _labelTextView.Text = $"{_labelText}:";
            }
        }

        public string ValueText
        {
            get => _valueText;
            set
            {
                _valueText = value;
                if (_valueTextView != null) _valueTextView.Text = _valueText;
                ValueTextChanged();
            }
        }

        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                _isRequired = value;
                // Checking Parent keeps the asterisk from being added twice, since Android rejects
                // adding a view that already has a parent, and from being removed when it is not
                // attached.
                if (_requiredIndicatorTextView != null)
                {
                    if (_requiredIndicatorTextView.Parent == null && _isRequired)
                    {
                        ContentContainer.AddView(_requiredIndicatorTextView);
                    }

                    else if (_requiredIndicatorTextView.Parent != null && !_isRequired)
                    {
                        ContentContainer.RemoveView(_requiredIndicatorTextView);
                    }
                }

            }
        }

        public bool HideDivider
        {
            get => _hideDivider;
            set
            {
                _hideDivider = value;
                if (_separator != null)
                {
                    // Invisible, not Gone, so the 2-pixel line keeps its place in the layout while
                    // hidden.
                    _separator.Visibility = _hideDivider ? global::Android.Views.ViewStates.Invisible : global::Android.Views.ViewStates.Visible;
                }
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            // Nothing during construction calls this setter, so a new control stays fully opaque
            // even though the field starts false. Disabling sets this layout's own Enabled and
            // Clickable and dims it to 45 percent alpha.
            set
            {
                _isEnabled = value;
                Enabled = _isEnabled;
                Clickable = _isEnabled;
                Alpha = _isEnabled ? 1f : .45f;
            }
        }

        public bool SingleLine
        {
            get => _singleLine;
            set
            {
                _singleLine = value;

                if (_singleLine)
                {
                    _valueTextView?.SetMaxLines(1);
                    if (_valueTextView != null) _valueTextView.Ellipsize = global::Android.Text.TextUtils.TruncateAt.End;
                }
                else
                {
                    _valueTextView?.SetMaxLines(int.MaxValue);
                    if (_valueTextView != null) _valueTextView.Ellipsize = null;
                }
            }
        }
    }
}
