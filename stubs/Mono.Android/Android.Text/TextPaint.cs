// Stand-in for Android.Text.TextPaint (Mono.Android): the paint that spans update for a run of text.
using Android.Graphics;
using Android.Runtime;

namespace Android.Text
{
    [Register ("android/text/TextPaint", DoNotGenerateAcw = true)]
    public class TextPaint : Paint
    {
        public TextPaint ()
        {
        }
    }
}
