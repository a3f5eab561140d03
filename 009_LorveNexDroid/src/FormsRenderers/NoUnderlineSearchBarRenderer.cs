/*
 * Android renderer registered for every Xamarin.Forms SearchBar. After the base renderer creates
 * the native search view, it looks up the framework's internal search_plate child by resource id
 * and makes its background transparent.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.FormsRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.SearchBar), typeof(NoUnderlineSearchBarRenderer))]
namespace LorveNex.Droid.FormsRenderers
{
    public class NoUnderlineSearchBarRenderer : SearchBarRenderer
    {
        public NoUnderlineSearchBarRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.SearchBar> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // The id is resolved at runtime from the fully qualified "android:id/..." name
                // because the plate belongs to the framework's layout, not the app's resources.
                int plateId = Resources.GetIdentifier("android:id/search_plate", null, null);
                Android.Views.View plate = Control.FindViewById(plateId);
                plate.SetBackgroundColor(Android.Graphics.Color.Transparent);
            }
        }
    }
}
