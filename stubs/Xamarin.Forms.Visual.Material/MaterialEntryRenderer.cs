// Stand-in for Xamarin.Forms Visual Material on Android: the Material entry renderer, whose native control is a
// Material text input layout. Plain: no renderer is attached here, so Control stays unset.
using Android.Content;
using Google.Android.Material.TextField;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms.Material.Android
{
    public class MaterialFormsTextInputLayout : TextInputLayout
    {
        public MaterialFormsTextInputLayout(Context context)
            : base(context)
        {
        }
    }

    public class MaterialEntryRenderer : ViewRenderer<Entry, MaterialFormsTextInputLayout>
    {
        public MaterialEntryRenderer(Context context)
            : base(context)
        {
        }
    }
}
