// Stand-in for Android.Widget's controls (Mono.Android): CompoundButton, Switch, RadioButton, RadioGroup,
// ProgressBar. They keep their checked state and progress as the code sets them, and a radio group
// keeps one of its buttons checked and tells of the change; no finger touches them here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/CompoundButton", DoNotGenerateAcw = true)]
    public abstract class CompoundButton : Button
    {
        protected CompoundButton (Context context)
            : base (context)
        {
        }

        protected CompoundButton (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        protected CompoundButton (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        protected CompoundButton (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected CompoundButton (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        bool isChecked;

        public virtual bool Checked
        {
            get => isChecked;
            set {
                if (isChecked == value)
                    return;
                isChecked = value;
                CheckedChange?.Invoke (this, new CheckedChangeEventArgs (value));
            }
        }

        internal event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs (bool isChecked)
            {
                IsChecked = isChecked;
            }

            internal bool IsChecked { get; }
        }
    }

    [Register ("android/widget/Switch", DoNotGenerateAcw = true)]
    public class Switch : CompoundButton
    {
        public Switch (Context context)
            : base (context)
        {
        }
    }

    [Register ("android/widget/RadioButton", DoNotGenerateAcw = true)]
    public class RadioButton : CompoundButton
    {
        public RadioButton (Context context)
            : base (context)
        {
        }

        public RadioButton (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public RadioButton (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public RadioButton (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected RadioButton (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }

    [Register ("android/widget/ProgressBar", DoNotGenerateAcw = true)]
    public class ProgressBar : View
    {
        public ProgressBar (Context context)
            : base (context)
        {
        }

        public ProgressBar (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        int progress;

        /// <summary>
        /// Lowering Max leaves a larger Progress untouched here, where Android cuts it down to the
        /// new maximum.
        /// </summary>
        public virtual int Max { get; set; } = 100;

        internal virtual int Min { get; set; }

        public virtual int Progress
        {
            get => progress;
            set => progress = Math.Max (Min, Math.Min (Max, value));
        }

        /// <summary>
        /// Starts false here; a ProgressBar in Android's default style is indeterminate.
        /// </summary>
        public virtual bool Indeterminate { get; set; }

        /// <summary>The theme's spinner: a blank placeholder drawable.</summary>
        public virtual Android.Graphics.Drawables.Drawable IndeterminateDrawable { get; set; } = new Android.Graphics.Drawables.GradientDrawable ();

        public virtual Android.Graphics.Drawables.Drawable ProgressDrawable { get; set; }
    }
}

namespace Android.Widget
{
    /// <summary>A group of radio buttons of which one is checked: checking one unchecks the others.</summary>
    [Register ("android/widget/RadioGroup", DoNotGenerateAcw = true)]
    public class RadioGroup : LinearLayout
    {
        int checkedId = -1;

        /// <summary>
        /// Orientation stays horizontal here; Android's RadioGroup starts vertical.
        /// </summary>
        public RadioGroup (Context context)
            : base (context)
        {
        }

        protected RadioGroup (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal override void AddView (View child, int index)
        {
            base.AddView (child, index);
            // A button that is already checked when added does not become the group's checked one
            // here, as it does in Android.
            if (child is RadioButton button)
                button.CheckedChange += (s, e) => {
                    if (e.IsChecked)
                        SetChecked (button.Id);
                };
        }

        void SetChecked (int id)
        {
            if (checkedId == id)
                return;
            checkedId = id;
            for (int i = 0; i < ChildCount; i++)
                if (GetChildAt (i) is RadioButton other && other.Id != id)
                    other.Checked = false;
            CheckedChange?.Invoke (this, new CheckedChangeEventArgs (id));
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs (int checkedId)
            {
                CheckedId = checkedId;
            }

            public int CheckedId { get; }
        }
    }
}
