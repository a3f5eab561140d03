/*
 * Android renderer registered for every Xamarin.Forms Picker. After the base renderer builds the
 * native control, it clears that control's background so the picker draws without the platform's
 * default background.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using LorveNex.Droid.FormsRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof(global::Xamarin.Forms.Picker), typeof(BorderlessPickerRenderer))]

namespace LorveNex.Droid.FormsRenderers
{
	public class BorderlessPickerRenderer : PickerRenderer
    {
        protected override void OnElementChanged(
            ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);
            // OldElement is null only on first attachment, so the background is cleared once and
            // not again when the element is swapped.
            if (e.OldElement == null)
            {
                Control.Background = null;
            }
        }
    }
}
