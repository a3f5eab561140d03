// Stand-in for Android.Widget's text views (Mono.Android): TextView, EditText, Button. They keep the text,
// hint, colour, size and type the code sets and hand them back; nothing is drawn.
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

        public virtual string Text
        {
            get => text;
            set => text = value ?? string.Empty;
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new Java.Lang.String (text);
            set => text = value?.ToString () ?? string.Empty;
        }

        public virtual void SetText (string value, BufferType type)
        {
            Text = value;
        }

        public virtual void SetText (int resid)
        {
            TextResource = resid;
        }

        internal int TextResource { get; private set; }

        public virtual string Hint { get; set; }

        public virtual float TextSize { get; set; }

        public virtual Android.Graphics.Typeface Typeface { get; set; }

        public virtual GravityFlags Gravity { get; set; }

        public virtual Android.Text.InputTypes InputType { get; set; }

        public virtual void SetTextColor (Android.Graphics.Color color)
        {
            CurrentTextColor = color.ToArgb ();
        }

        public int CurrentTextColor { get; private set; }

        public virtual void SetTextSize (ComplexUnitType unit, float size)
        {
            TextSize = size;
        }

        public virtual void SetTypeface (Android.Graphics.Typeface tf, Android.Graphics.TypefaceStyle style)
        {
            Typeface = tf;
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }
    }

    [Register ("android/widget/EditText", DoNotGenerateAcw = true)]
    public class EditText : TextView
    {
        public EditText (Context context)
            : base (context)
        {
        }

        public EditText (Context context, IAttributeSet attrs)
            : base (context, attrs)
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

        protected EditText (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }

    [Register ("android/widget/Button", DoNotGenerateAcw = true)]
    public class Button : TextView
    {
        public Button (Context context)
            : base (context)
        {
        }

        public Button (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public Button (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public Button (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected Button (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }
    }
}
