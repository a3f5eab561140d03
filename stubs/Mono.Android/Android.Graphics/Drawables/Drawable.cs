// Stand-in for Android.Graphics.Drawables (Mono.Android): Drawable, ColorDrawable, GradientDrawable,
// BitmapDrawable. Nothing is drawn; a drawable keeps the colours, corners, stroke, bounds, alpha and
// colour filter the code sets.
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    [Register ("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
    public abstract class Drawable : Java.Lang.Object
    {
        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public ColorFilter ColorFilter { get; private set; }

        public virtual void SetColorFilter (ColorFilter colorFilter) => ColorFilter = colorFilter;

        public void SetColorFilter (Color color, PorterDuff.Mode mode) => SetColorFilter (new PorterDuffColorFilter (color, mode));

        public virtual void SetTint (int tintColor) => Tint = tintColor;

        internal int? Tint { get; private set; }
    }

    [Register ("android/graphics/drawable/ColorDrawable", DoNotGenerateAcw = true)]
    public class ColorDrawable : Drawable
    {
        public ColorDrawable (Color color)
        {
            Color = color;
        }

        public virtual Color Color { get; set; }
    }

    [Register ("android/graphics/drawable/BitmapDrawable", DoNotGenerateAcw = true)]
    public class BitmapDrawable : Drawable
    {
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

        internal float[] CornerRadii { get; private set; }

        internal int StrokeWidth { get; private set; }

        internal Color StrokeColor { get; private set; }

        public virtual void SetColor (int argb) => SolidColor = new Color (argb);

        public virtual void SetShape (ShapeType shape) => Shape = shape;

        public virtual void SetCornerRadii (float[] radii) => CornerRadii = radii;

        [Register ("android/graphics/drawable/GradientDrawable$Orientation", DoNotGenerateAcw = true)]
        public sealed class Orientation : Java.Lang.Object
        {
            Orientation (string name)
            {
                Name = name;
            }

            public string Name { get; }
            public static Orientation LeftRight { get; } = new Orientation ("LEFT_RIGHT");
        }
    }

    public enum ShapeType
    {
        Rectangle = 0,
    }
}
