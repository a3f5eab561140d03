/*
 * A platform effect that sets an attached control's background tint to transparent, which hides
 * the line Android draws under text fields. It is registered under the group and effect names
 * given in the assembly attributes.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using LorveNex;
using LorveNex.Droid.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("Anglr.Effects")]
[assembly: ExportEffect(typeof(AndroidNoUnderlineEffect), "LorveNex.Droid.Effects")]

namespace LorveNex.Droid.Effects
{
    public class AndroidNoUnderlineEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                // Control is null when there is no native control. Any exception while tinting is
                // swallowed, so attaching never fails.
                if(Control != null)
                {
                    var color = Android.Graphics.Color.Transparent;
                    Control.BackgroundTintList = ColorStateList.ValueOf(color);
                }
            }
            catch(Exception)
            {

            }
        }

        protected override void OnDetached()
        {
        }
    }
}
