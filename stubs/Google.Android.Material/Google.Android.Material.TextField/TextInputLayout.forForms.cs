// Stand-in for Google.Android.Material.TextField.TextInputLayout (Material Components): the outlined text field
// layout. Added for the Forms Material entry renderer (stubs/Xamarin.Forms.Visual.Material). Plain: it keeps the
// settings the code makes.
using System;
using Android.Content;
using Android.Runtime;
using Android.Widget;

namespace Google.Android.Material.TextField
{
    [Register ("com/google/android/material/textfield/TextInputLayout", DoNotGenerateAcw = true)]
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout (Context context)
            : base (context)
        {
        }

        protected TextInputLayout (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        public virtual int PlaceholderTextAppearance { get; set; }

        public virtual int BoxStrokeWidth { get; set; }

        public virtual int BoxStrokeWidthFocused { get; set; }
    }
}
