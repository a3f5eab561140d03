/*
 * Removes the Material styling from Xamarin.Forms entries on Android: once the base renderer has
 * built its native control, the placeholder text appearance and both outline stroke widths are set
 * to zero.
 */
using Android.Content;
using Color = Android.Graphics.Color;
using Xamarin.Forms.Material.Android;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;

namespace LorveNex.Droid.Views.Components
{
    public class CustomMaterialEntryRenderer : MaterialEntryRenderer
    {
        public CustomMaterialEntryRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Control exists only after the base call has created it, so the overrides are skipped
            // when there is none.
            if (Control != null)
            {
                Control.PlaceholderTextAppearance = 0;
                Control.BoxStrokeWidth = 0;
                Control.BoxStrokeWidthFocused = 0;
            }
        }
    } 
}
