/*
 * Builds a stand-alone white notes field: a grey label with a trailing colon above an EditText,
 * plus a red asterisk when required. It repeats the label and required logic of the other form
 * controls rather than inheriting it. Attributes are read before any child exists, so the setters
 * only store fields until Initialize builds the views, after which the same setters update them.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.Views.Subviews.Controls.FormControls
{
    public class NotesFormControl : LinearLayout
    {
        private const int _leftPadding = 20;
        private const int _rightPadding = 10;
        private const int _topPadding = 10;

        protected RelativeLayout ContentContainer;
        private TextView _labelTextView;
        private TextView _requiredIndicatorTextView;
        private string _labelText;
        private bool _isRequired;
        private string _placeholderText;

        /// <summary>
        /// Exposed so callers can reach the typed text and its events directly.
        /// </summary>
        public EditText EditText { get; private set; }

        public NotesFormControl(Context context) : base(context)
        {
            Initialize();
        }

        public NotesFormControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs);
        }

        public NotesFormControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs);
        }

        private void ObtainStyledAttributes(ref TypedArray array)
        {
            IsRequired = array.GetBoolean(Resource.Styleable.NotesFormControl_isRequired, false);
            LabelText = array.GetString(Resource.Styleable.NotesFormControl_labelText);
        }

        private void Initialize(IAttributeSet attrs = null)
        {
            if (attrs != null)
            {
                var array = Context.ObtainStyledAttributes(attrs, Resource.Styleable.NotesFormControl, 0, 0);
                ObtainStyledAttributes(ref array);
                array.Recycle();
            }

            LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            Orientation = Orientation.Vertical;
            // With AfterDescendants this layout takes focus only when no child wants it, letting
            // touch focus reach the EditText.
            DescendantFocusability = DescendantFocusability.AfterDescendants;

            SetPadding(_leftPadding, _topPadding, _rightPadding, 0);
            SetBackgroundColor(Color.White);

            ContentContainer = new RelativeLayout(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent),
                DescendantFocusability = DescendantFocusability.AfterDescendants
            };

            AddView(ContentContainer);

            _labelTextView = new TextView(Context)
            {
                LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent),
                TextSize = 18,
                Text = $"{_labelText}:",
                Id = GenerateViewId()
            };

            _labelTextView.SetTextColor(Color.Rgb(150, 150, 150));

            ContentContainer.AddView(_labelTextView);

            var requiredTextViewParams = new RelativeLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

            // Unlike the label, the asterisk gets no generated id, since no other view is
            // positioned relative to it.
            _requiredIndicatorTextView = new TextView(Context)
            {
                LayoutParameters = requiredTextViewParams,
                TextSize = 14,
                Text = "*"
            };

            _requiredIndicatorTextView.SetTextColor(Color.Red);

            requiredTextViewParams.AddRule(LayoutRules.RightOf, _labelTextView.Id);
            // Reassigning the stored value runs the setter now that the asterisk exists, attaching
            // it when the attribute marked the field required.
            IsRequired = _isRequired;

            // The EditText fills the space under the label; the Below rule is added to this params
            // object after the view takes it, which still applies because both share the same
            // instance.
            var layoutParameters = new RelativeLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

            // The style resource is passed as the default style resource of the four-argument
            // EditText constructor.
            EditText = new EditText(Context, null, 0, Resource.Style.NotesFormControlEditTextStyle)
            {
                LayoutParameters = layoutParameters,
                ImeOptions = ImeAction.Done,
                FocusableInTouchMode = true,
                TextSize = 18,
                Hint = PlaceholderText
            };

            EditText.SetHintTextColor(Color.DarkGray);
            EditText.SetTextColor(Color.Black);
            // Setting the raw input type to plain text without the multi-line flag makes the
            // keyboard offer the Done action set above instead of a newline key.
            EditText.SetRawInputType(InputTypes.ClassText);

            layoutParameters.AddRule(LayoutRules.Below, _labelTextView.Id);
            ContentContainer.AddView(EditText);
        }

        public string LabelText
        {
            get => _labelText;
            set
            {
                _labelText = value;
                // A label "Notes" shows as "Notes:".
                if (_labelTextView != null) _labelTextView.Text = $"{_labelText}:";
            }
        }

        public bool IsRequired
        {
            get => _isRequired;
            set
            {
                _isRequired = value;
                if (_requiredIndicatorTextView != null)
                {
                    // The Parent check keeps the asterisk from being attached twice or detached
                    // when it is not attached; Android rejects adding a view that already has a
                    // parent.
                    if (_requiredIndicatorTextView.Parent == null && _isRequired)
                    {
                        AddView(_requiredIndicatorTextView);
                    }
                    else if (_requiredIndicatorTextView.Parent != null && !_isRequired)
                    {
                        RemoveView(_requiredIndicatorTextView);
                    }
                }
            }
        }

        public string PlaceholderText
        {
            get => _placeholderText;
            set
            {
                _placeholderText = value;

                // Before the EditText exists the value is only stored; Initialize reads it back as
                // the initial hint, which is null unless set earlier, since no attribute feeds it.
                if (EditText != null)
                {
                    EditText.Hint = _placeholderText;
                }
            }
        }
    }
}
