// Stand-in for Android.Graphics.Paint (Mono.Android): how shapes and text are drawn. It keeps the colour,
// style, stroke and text settings the code sets. No font is loaded here, so text is not measured:
// measuring answers 0.
using System;
using Android.Runtime;

namespace Android.Graphics
{
    /// <summary>
    /// Keeps the drawing settings it is given, but unlike Android's Paint it loads no font.
    /// FakeBoldText and the typeface are only stored and change no measurement.
    /// </summary>
    [Register ("android/graphics/Paint", DoNotGenerateAcw = true)]
    public class Paint : Java.Lang.Object
    {
        public Paint ()
        {
        }

        public Paint (PaintFlags flags)
        {
            Flags = flags;
        }

        Style style = Style.Fill;

        public virtual PaintFlags Flags { get; set; }

        public virtual Color Color { get; set; } = Color.Black;

        public virtual int Alpha
        {
            get => Color.A;
            set => Color = new Color (Color.R, Color.G, Color.B, (byte) value);
        }

        public virtual bool AntiAlias
        {
            get => (Flags & PaintFlags.AntiAlias) != 0;
            set => Flags = value ? Flags | PaintFlags.AntiAlias : Flags & ~PaintFlags.AntiAlias;
        }

        public virtual bool FakeBoldText { get; set; }

        public virtual float StrokeWidth { get; set; }

        public virtual Cap StrokeCap { get; set; } = Cap.Butt;

        public virtual float TextSize { get; set; } = 12f;

        internal virtual Typeface Typeface { get; set; }

        public virtual Typeface SetTypeface (Typeface typeface)
        {
            Typeface = typeface;
            return typeface;
        }

        /// <summary>
        /// The style is stored, but unlike Android's Paint, nothing here reads it back.
        /// </summary>
        public virtual void SetStyle (Style style) => this.style = style;

        /// <summary>No font is loaded here: text has no measured extent.</summary>
        public virtual float Ascent () => 0;

        /// <summary>No font is loaded here: text has no measured extent.</summary>
        public virtual float Descent () => 0;

        [Register ("android/graphics/Paint$Style", DoNotGenerateAcw = true)]
        public sealed class Style : Java.Lang.Object
        {
            Style (string name)
            {
                Name = name;
            }

            internal string Name { get; }

            public static Style Fill { get; } = new Style ("FILL");
            /// <summary>
            /// Android's Paint.Style also has FillAndStroke; only Fill and Stroke exist here.
            /// </summary>
            public static Style Stroke { get; } = new Style ("STROKE");
        }

        [Register ("android/graphics/Paint$Cap", DoNotGenerateAcw = true)]
        public sealed class Cap : Java.Lang.Object
        {
            Cap ()
            {
            }

            internal static Cap Butt { get; } = new Cap ();
            public static Cap Round { get; } = new Cap ();
        }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
    }

    [Register ("android/graphics/ColorFilter", DoNotGenerateAcw = true)]
    public class ColorFilter : Java.Lang.Object
    {
    }

    [Register ("android/graphics/PorterDuffColorFilter", DoNotGenerateAcw = true)]
    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter (Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        internal Color Color { get; }

        internal PorterDuff.Mode Mode { get; }
    }

    [Register ("android/graphics/PorterDuff", DoNotGenerateAcw = true)]
    public class PorterDuff : Java.Lang.Object
    {
        [Register ("android/graphics/PorterDuff$Mode", DoNotGenerateAcw = true)]
        public sealed class Mode : Java.Lang.Object
        {
            Mode (string name)
            {
                Name = name;
            }

            internal string Name { get; }
            public static Mode SrcIn { get; } = new Mode ("SRC_IN");
            public static Mode SrcAtop { get; } = new Mode ("SRC_ATOP");
            /// <summary>
            /// Only three of Android's many PorterDuff modes exist here.
            /// </summary>
            public static Mode Multiply { get; } = new Mode ("MULTIPLY");
        }
    }
}
