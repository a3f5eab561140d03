// Stand-in for Android.Graphics.Drawables (Mono.Android): Drawable, ColorDrawable, GradientDrawable,
// BitmapDrawable. Nothing is drawn; a drawable keeps the colours, corners, stroke, bounds, alpha and
// colour filter the code sets.
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    [Register ("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int Alpha { get; set; } = 255;

        public Rect Bounds { get; private set; } = new Rect ();

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public ColorFilter ColorFilter { get; private set; }

        public void SetBounds (int left, int top, int right, int bottom) => Bounds = new Rect (left, top, right, bottom);

        public virtual void SetColorFilter (ColorFilter colorFilter) => ColorFilter = colorFilter;

        public void SetColorFilter (Color color, PorterDuff.Mode mode) => SetColorFilter (new PorterDuffColorFilter (color, mode));

        public void ClearColorFilter () => ColorFilter = null;

        public virtual void SetTint (int tintColor) => Tint = tintColor;

        internal int? Tint { get; private set; }

        public virtual Drawable Mutate () => this;

        public virtual void Draw (Canvas canvas)
        {
        }
    }

    [Register ("android/graphics/drawable/ColorDrawable", DoNotGenerateAcw = true)]
    public class ColorDrawable : Drawable
    {
        public ColorDrawable ()
        {
        }

        public ColorDrawable (Color color)
        {
            Color = color;
        }

        public virtual Color Color { get; set; }
    }

    [Register ("android/graphics/drawable/BitmapDrawable", DoNotGenerateAcw = true)]
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable (Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    [Register ("android/graphics/drawable/GradientDrawable", DoNotGenerateAcw = true)]
    public class GradientDrawable : Drawable
    {
        public GradientDrawable ()
        {
        }

        public GradientDrawable (Orientation orientation, int[] colors)
        {
            GradientOrientation = orientation;
            Colors = colors;
        }

        public Orientation GradientOrientation { get; private set; }

        public int[] Colors { get; private set; }

        internal Color? SolidColor { get; private set; }

        internal ShapeType Shape { get; private set; }

        public virtual float CornerRadius { get; set; }

        internal float[] CornerRadii { get; private set; }

        internal int StrokeWidth { get; private set; }

        internal Color StrokeColor { get; private set; }

        public virtual void SetColor (int argb) => SolidColor = new Color (argb);

        public virtual void SetColors (int[] colors) => Colors = colors;

        public virtual void SetShape (ShapeType shape) => Shape = shape;

        public virtual void SetCornerRadius (float radius) => CornerRadius = radius;

        public virtual void SetCornerRadii (float[] radii) => CornerRadii = radii;

        public virtual void SetStroke (int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public virtual void SetOrientation (Orientation orientation) => GradientOrientation = orientation;

        [Register ("android/graphics/drawable/GradientDrawable$Orientation", DoNotGenerateAcw = true)]
        public sealed class Orientation : Java.Lang.Object
        {
            Orientation (string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static Orientation TopBottom { get; } = new Orientation ("TOP_BOTTOM");
            public static Orientation BottomTop { get; } = new Orientation ("BOTTOM_TOP");
            public static Orientation LeftRight { get; } = new Orientation ("LEFT_RIGHT");
            public static Orientation RightLeft { get; } = new Orientation ("RIGHT_LEFT");
            public static Orientation TlBr { get; } = new Orientation ("TL_BR");
            public static Orientation TrBl { get; } = new Orientation ("TR_BL");
            public static Orientation BlTr { get; } = new Orientation ("BL_TR");
            public static Orientation BrTl { get; } = new Orientation ("BR_TL");
        }
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
        Line = 2,
        Ring = 3,
    }
}
