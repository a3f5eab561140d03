using Android.Content;
using Android.Util;

namespace LorveNex.Droid.Views.Subviews.Controls.FormControls
{
    /// <summary>
    /// A plain text field that only maps its styleable attribute positions. All behaviour comes
    /// from BaseFormControl.
    /// </summary>
    public class TextInputFormControl : BaseFormControl
    {
        protected override int[] StylableIds => Resource.Styleable.TextInputFormControl;

        protected override int IsRequiredAttrId => 1;

        protected override int LabelTextAttrId => 2;

        protected override int HideDividerAttrId => 0;

        protected override int SingleLineAttrId => 3;

        public TextInputFormControl(Context context) : base(context)
        {
        }

        public TextInputFormControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputFormControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
