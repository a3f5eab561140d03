// Stand-in for Android.Widget's text views (Mono.Android): TextView, EditText, Button. They keep the text,
// hint, colour, size and type the code sets and hand them back; nothing is drawn. A button has a background
// drawable, as the theme gives it.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/TextView", DoNotGenerateAcw = true)]
    public class TextView : View
    {
        public TextView (Context context)
            : base (context)
        {
        }

        public TextView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public TextView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public TextView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected TextView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        string text = string.Empty;
        readonly System.Collections.Generic.List<Android.Text.ITextWatcher> watchers = new System.Collections.Generic.List<Android.Text.ITextWatcher> ();
        Android.Text.ISpanned formatted;

        /// <summary>The text. Setting it tells the text watchers and the text-changed events, as Android does.</summary>
        public virtual string Text
        {
            get => text;
            set => SetText (value);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => (Java.Lang.ICharSequence) formatted ?? new Java.Lang.String (text);
            set {
                SetText (value?.ToString ());
                formatted = value as Android.Text.ISpanned;
            }
        }

        void SetText (string value)
        {
            var old = text;
            var next = value ?? string.Empty;
            formatted = null;
            foreach (var w in watchers.ToArray ())
                w.BeforeTextChanged (new Java.Lang.String (old), 0, old.Length, next.Length);
            text = next;
            foreach (var w in watchers.ToArray ())
                w.OnTextChanged (new Java.Lang.String (next), 0, old.Length, next.Length);
            var editable = new ViewEditable (this, next);
            foreach (var w in watchers.ToArray ())
                w.AfterTextChanged (editable);
            AfterTextChanged?.Invoke (this, new Android.Text.AfterTextChangedEventArgs (editable));
        }

        /// <summary>The editable seen by watchers: replacing its text sets the view's text.</summary>
        sealed class ViewEditable : Android.Text.SpannableStringBuilder
        {
            readonly TextView owner;

            public ViewEditable (TextView owner, string text)
                : base (text)
            {
                this.owner = owner;
            }

            internal override void OnChanged () => owner.Text = ToString ();
        }

        public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;

        public void AddTextChangedListener (Android.Text.ITextWatcher watcher) => watchers.Add (watcher);

        public virtual string Hint { get; set; }

        public Android.Text.TextPaint Paint { get; } = new Android.Text.TextPaint ();

        public virtual float TextSize { get; set; }

        public virtual Android.Graphics.Typeface Typeface { get; set; }

        public virtual GravityFlags Gravity { get; set; }

        /// <summary>
        /// Setting this in Android also swaps the key listener and text transformation; here it
        /// only stores the value, like SetRawInputType.
        /// </summary>
        public virtual Android.Text.InputTypes InputType { get; set; }

        public virtual void SetRawInputType (Android.Text.InputTypes type) => InputType = type;

        public virtual Android.Views.InputMethods.ImeAction ImeOptions { get; set; }

        public virtual Android.Text.Method.IKeyListener KeyListener { get; set; }

        public virtual Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }

        internal virtual int MaxLines { get; private set; } = int.MaxValue;

        public virtual void SetWidth (int pixels) => FixedWidth = pixels;

        public virtual void SetHeight (int pixels) => FixedHeight = pixels;

        internal int? FixedWidth { get; private set; }

        internal int? FixedHeight { get; private set; }

        public virtual void SetMaxLines (int maxLines) => MaxLines = maxLines;

        internal bool AllCaps { get; private set; }

        public virtual void SetAllCaps (bool allCaps) => AllCaps = allCaps;

        public virtual void SetTextColor (Android.Graphics.Color color)
        {
            CurrentTextColor = color.ToArgb ();
        }

        public int CurrentTextColor { get; private set; }

        public virtual void SetHintTextColor (Android.Graphics.Color color)
        {
            CurrentHintTextColor = color.ToArgb ();
        }

        internal int CurrentHintTextColor { get; private set; }

        public virtual void SetTextSize (ComplexUnitType unit, float size)
        {
            // The unit is ignored: TextSize keeps the number as given, where Android converts it
            // to pixels with the display metrics and reports pixels.
            TextSize = size;
        }

        public virtual void SetTypeface (Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style)
        {
            Typeface = Android.Graphics.Typeface.Create (tf, style);
        }
    }

    [Register ("android/widget/EditText", DoNotGenerateAcw = true)]
    public class EditText : TextView
    {
        /// <summary>
        /// KeyListener stays null here; Android's EditText has a key listener for typing by
        /// default.
        /// </summary>
        public EditText (Context context)
            : base (context)
        {
        }

        public EditText (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public EditText (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }
    }

    [Register ("android/widget/Button", DoNotGenerateAcw = true)]
    public class Button : TextView
    {
        public Button (Context context)
            : base (context)
        {
            Background = new Android.Graphics.Drawables.GradientDrawable ();
        }

        public Button (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
            Background = new Android.Graphics.Drawables.GradientDrawable ();
        }

        public Button (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
            Background = new Android.Graphics.Drawables.GradientDrawable ();
        }

        public Button (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
            Background = new Android.Graphics.Drawables.GradientDrawable ();
        }

        protected Button (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }
}
