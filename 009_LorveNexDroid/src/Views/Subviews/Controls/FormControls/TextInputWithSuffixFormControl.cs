/*
 * Extends the text-input row with a right-aligned suffix label, added after the base has built its
 * content container. Setting SuffixText writes the new value through to that label.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace LorveNex.Droid.Views.Subviews.Controls.FormControls
{
    public class TextInputWithSuffixFormControl : TextInputFormControl
    {
        private TextView _suffixTextView;

        private string _suffixText;

        public string SuffixText
        {
            get => _suffixText;
            // The null check lets the value be stored before the label exists. Creating the label
            // does not copy the stored text into it.
            set
            {
                _suffixText = value;
                if (_suffixTextView != null)
                    _suffixTextView.Text = _suffixText;
            }
        }

        public TextInputWithSuffixFormControl(Context context) : base(context)
        {
        }

        public TextInputWithSuffixFormControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputWithSuffixFormControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void Initialize(IAttributeSet attrs = null)
        {
            base.Initialize(attrs);
            var layoutParams = new RelativeLayout.LayoutParams(
                LayoutParams.WrapContent,
                LayoutParams.MatchParent
            );
            layoutParams.AddRule(LayoutRules.AlignParentRight);
            // Made after base.Initialize, so the base's setup never refers to it. It gets no
            // generated Id because nothing is laid out relative to it.
            _suffixTextView = new TextView(Context)
            {
                LayoutParameters = layoutParams,
                TextSize = 20,
                Gravity = GravityFlags.CenterVertical
            };
            _suffixTextView.SetTextColor(Color.Black);
            ContentContainer.AddView(_suffixTextView);
        }
    }
}
