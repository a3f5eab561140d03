/*
 * Builds a form row with a right-aligned chevron icon beside the value text. Initialize creates
 * the icon, lets the base set up the row, and then adds the icon to the base's content container.
 * The value text's layout is pinned to the icon's left edge.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace LorveNex.Droid.Views.Subviews.Controls.FormControls
{
    public class ActionFormControl : BaseFormControl
    {
        private TextView _chevronTextView;

        protected override int[] StylableIds => Resource.Styleable.PickerFormControl;

        protected override int IsRequiredAttrId => 1;

        protected override int LabelTextAttrId => 2;

        protected override int HideDividerAttrId => 0;

        protected override int SingleLineAttrId => 3;

        public ActionFormControl(Context context) : base(context)
        {
        }

        public ActionFormControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ActionFormControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected override void Initialize(IAttributeSet attrs = null)
        {
            var layoutParams = new RelativeLayout.LayoutParams(
                LayoutParams.WrapContent,
                LayoutParams.MatchParent
            );
            // The icon is made before base.Initialize so its generated Id already exists when the
            // value text's layout params are built. Its text is an icon name, drawn in the solid
            // icon font loaded from the current activity's assets.
            _chevronTextView = new TextView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = layoutParams,
                Text = "chevron-right",
                TextSize = 20,
                Typeface = Typeface.CreateFromAsset(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf"),
                Gravity = GravityFlags.CenterVertical
            };
            _chevronTextView.SetTextColor(Color.Black);

            layoutParams.AddRule(LayoutRules.AlignParentRight);

            base.Initialize(attrs);
            ContentContainer.AddView(_chevronTextView);
        }

        protected override RelativeLayout.LayoutParams GetLayoutParamsForValueTextView()
        {
            var baseParams = base.GetLayoutParamsForValueTextView();
            // Keeps long values to the left of the chevron instead of letting them run under it.
            baseParams.AddRule(LayoutRules.LeftOf, _chevronTextView.Id);
            return baseParams;
        }
    }
}
