// Stand-in for Android.Text.Style (Mono.Android): the spans that style a range of text. Each keeps what it
// was made with; nothing is drawn.
using Android.Graphics;
using Android.Runtime;

namespace Android.Text.Style
{
    [Register ("android/text/style/CharacterStyle", DoNotGenerateAcw = true)]
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState (TextPaint tp);
    }

    [Register ("android/text/style/MetricAffectingSpan", DoNotGenerateAcw = true)]
    public abstract class MetricAffectingSpan : CharacterStyle
    {
        public abstract void UpdateMeasureState (TextPaint textPaint);
    }

    [Register ("android/text/style/ForegroundColorSpan", DoNotGenerateAcw = true)]
    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan (Color color)
        {
            ForegroundColor = color.ToArgb ();
        }

        internal int ForegroundColor { get; }

        public override void UpdateDrawState (TextPaint ds) => ds.Color = new Color (ForegroundColor);
    }

    [Register ("android/text/style/AbsoluteSizeSpan", DoNotGenerateAcw = true)]
    public class AbsoluteSizeSpan : MetricAffectingSpan
    {
        public AbsoluteSizeSpan (int size, bool dip)
        {
            Size = size;
            Dip = dip;
        }

        internal int Size { get; }

        internal bool Dip { get; }

        /// <summary>
        /// The Dip flag is ignored, so the size is always taken as pixels; on Android a dip size is
        /// multiplied by the screen density first.
        /// </summary>
        public override void UpdateDrawState (TextPaint ds) => ds.TextSize = Size;

        public override void UpdateMeasureState (TextPaint ds) => ds.TextSize = Size;
    }

    [Register ("android/text/style/StyleSpan", DoNotGenerateAcw = true)]
    public class StyleSpan : MetricAffectingSpan
    {
        public StyleSpan (TypefaceStyle style)
        {
            Style = style;
        }

        internal TypefaceStyle Style { get; }

        /// <summary>
        /// Both overrides leave the paint unchanged here; on Android, StyleSpan applies bold or
        /// italic to the paint's typeface, using fake bold or skew when the font lacks that style.
        /// </summary>
        public override void UpdateDrawState (TextPaint ds)
        {
        }

        public override void UpdateMeasureState (TextPaint paint)
        {
        }
    }
}
