// Stand-in for Android.Graphics.Drawables.Drawable (Mono.Android): something that can be drawn. It keeps
// the bounds, alpha and tint the code sets; nothing is drawn.
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    [Register ("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int Alpha { get; set; } = 255;

        public virtual void Draw (Canvas canvas)
        {
        }
    }
}
