// Stand-in for Android.Widget.Scroller (Mono.Android): computes a fling's travel. Android's fling
// physics are not here: a fling ends where it starts (the final position is the start position).
using Android.Content;
using Android.Runtime;
using Android.Views.Animations;

namespace Android.Widget
{
    [Register ("android/widget/Scroller", DoNotGenerateAcw = true)]
    public class Scroller : Java.Lang.Object
    {
        public Scroller (Context context, IInterpolator interpolator)
        {
        }

        public int FinalX { get; private set; }

        public int FinalY { get; private set; }

        public void Fling (int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY)
        {
            FinalX = startX;
            FinalY = startY;
        }
    }
}
