/*
 * Builds a form row that opens a list picker dialog and shows an accessory icon on the right: a
 * chevron while the value is blank, a clear icon once it has text. A caller must first run one of
 * the SetupPicker methods, which stores the action that builds and shows the dialog. Tapping the
 * row, or the icon when the value is empty, runs that action. Picking an item sets SelectedItem,
 * which raises SelectedItemChanged, and then dismisses the dialog. The caller supplies
 * ClearCommand and CustomInputSelectedCommand.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.UI.Adapter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LorveNex.Droid.Views.Subviews.Controls.FormControls
{
    public class PickerFormControl : BaseFormControl
    {
        private TextView _accessoryTextView;
        private Action _pickerAction;
        private object _selectedItem;


        protected override int[] StylableIds => Resource.Styleable.PickerFormControl;

        protected override int IsRequiredAttrId => 1;

        protected override int LabelTextAttrId => 2;

        protected override int HideDividerAttrId => 0;

        protected override int SingleLineAttrId => 3;


        public IEnumerable ItemsSource { get; set; }
        public System.Windows.Input.ICommand CustomInputSelectedCommand { get; set; }
        /// <summary>
        /// Hides the base member of the same name; a tap on the accessory icon uses this one.
        /// </summary>
        public new System.Windows.Input.ICommand ClearCommand { get; set; }
        public event EventHandler<object> SelectedItemChanged;


        public PickerFormControl(Context context) : base(context)
        {
        }

        public PickerFormControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PickerFormControl(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }


        protected override void Initialize(IAttributeSet attrs = null)
        {
            var layoutParams = new RelativeLayout.LayoutParams(
                LayoutParams.WrapContent,
                LayoutParams.MatchParent
            );
            layoutParams.AddRule(LayoutRules.AlignParentRight);
            _accessoryTextView = new TextView(Context)
            {
                Id = GenerateViewId(),
                LayoutParameters = layoutParams,
                Text = "chevron-right",
                TextSize = 20,
                Typeface = Typeface.CreateFromAsset(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Assets, "FontAwesome5-Solid.otf"),
                Gravity = GravityFlags.CenterVertical
            };
            _accessoryTextView.SetTextColor(Color.Black);

            base.Initialize(attrs);
            ContentContainer.AddView(_accessoryTextView);
            // The whole row's Click goes straight to the stored picker action.
            _accessoryTextView.Click += AccessoryTextViewClicked;
            Click += Clicked;
        }

        protected override RelativeLayout.LayoutParams GetLayoutParamsForValueTextView()
        {
            var baseParams = base.GetLayoutParamsForValueTextView();
            baseParams.AddRule(LayoutRules.LeftOf, _accessoryTextView.Id);
            return baseParams;
        }

        /// <summary>
        /// When there is text, the icon works as a clear button and runs ClearCommand only if it
        /// reports it can execute. Otherwise it opens the picker, like a row tap. A value made only
        /// of spaces counts as present here, even though the label logic shows a chevron for it.
        /// </summary>
        private void AccessoryTextViewClicked(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(ValueText))
            {
                if (ClearCommand?.CanExecute(null) == true)
                    ClearCommand.Execute(null);
            }
            else
                Clicked(sender, e);

            ResetAccessoryLabel();
        }

        private void Clicked(object sender, EventArgs e)
        {
            // Throws if neither setup method has run, because only they assign _pickerAction.
            _pickerAction();
        }

        public void SetupPicker<TModel>(global::AndroidX.Fragment.App.FragmentManager fragmentManager, Func<TModel, string> displayTextFunc)
        {
            // This runs on every open. The list is rebuilt from the current ItemsSource, and the
            // dialog starts on the current SelectedItem cast to TModel. A fresh GUID tag gives
            // each shown fragment a distinct tag.
            _pickerAction = () =>
            {
                var adapter = new PickerDialogAdapter<TModel>(ItemsSource.Cast<TModel>().ToList(), displayTextFunc);
                var pickerDialogFragment = new PickerDialogFragment<TModel>(adapter, (TModel)SelectedItem);
                adapter.ItemClick += (sender, item) =>
                {
                    SelectedItem = item;
                    pickerDialogFragment.Dismiss();
                    ResetAccessoryLabel();
                };
                pickerDialogFragment.Show(fragmentManager, Guid.NewGuid().ToString());
            };
        }

        public void SetupPickerWithCustomOption<TModel>(global::AndroidX.Fragment.App.FragmentManager fragmentManager, Func<TModel, string> displayTextFunc)
        {
            _pickerAction = () =>
            {
                var adapter = new PickerDialogWithCustomOptionAdapter<TModel>(ItemsSource.Cast<TModel>().ToList(), displayTextFunc);
                var pickerDialogFragment = new PickerDialogFragment<TModel>(adapter, (TModel)SelectedItem);
                adapter.ItemClick += (sender, item) =>
                {
                    SelectedItem = item;
                    pickerDialogFragment.Dismiss();
                    ResetAccessoryLabel();
                };
                // The custom entry hands off to CustomInputSelectedCommand, which must be set, and
                // leaves SelectedItem unchanged.
                adapter.CustomOptionClicked += (sender, e) =>
                {
                    CustomInputSelectedCommand.Execute(null);
                    pickerDialogFragment.Dismiss();
                    ResetAccessoryLabel();
                };
                pickerDialogFragment.Show(fragmentManager, Guid.NewGuid().ToString());
            };
        }

        protected override void ValueTextChanged()
        {
            base.ValueTextChanged();
            ResetAccessoryLabel();
        }

        private void ResetAccessoryLabel()
        {
            // Example: a ValueText of "kg" shows the clear icon, while null, empty or "   " shows
            // the chevron.
            _accessoryTextView.Text = string.IsNullOrWhiteSpace(ValueText) ? "chevron-right" : "times-circle";
        }

        public object SelectedItem
        {
            get => _selectedItem;
            // Raises the event on every assignment, including a repeat of the same value or null.
            set
            {
                _selectedItem = value;
                SelectedItemChanged?.Invoke(this, _selectedItem);
            }
        }
    }
}
