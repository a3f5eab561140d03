using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace LorveNex.Droid.UI.Text.Spans
{
    /// <summary>
    /// Draws and measures the spanned text in the given typeface, e.g. an icon font for a glyph
    /// word at the start of a label.
    /// </summary>
    public class CustomTypefaceSpan : MetricAffectingSpan
    {
        readonly Typeface _typeface;

        public CustomTypefaceSpan(Typeface typeface)
        {
            _typeface = typeface;
        }

        public override void UpdateDrawState(TextPaint tp)
        {
            tp.SetTypeface(_typeface);
        }

        public override void UpdateMeasureState(TextPaint textPaint)
        {
            textPaint.SetTypeface(_typeface);
        }
    }
}
