// Stand-in for Android.Graphics.Drawables (Mono.Android): Drawable, ColorDrawable, GradientDrawable.
// Nothing is drawn; a drawable keeps the colours, shape, corners, tint and colour filter the code sets.
using Android.Runtime;

namespace Android.Graphics.Drawables
{
    [Register ("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
    public abstract class Drawable : Java.Lang.Object
    {
        internal ColorFilter ColorFilter { get; private set; }

        internal virtual void SetColorFilter (ColorFilter colorFilter) => ColorFilter = colorFilter;

        public void SetColorFilter (Color color, PorterDuff.Mode mode) => SetColorFilter (new PorterDuffColorFilter (color, mode));

        public virtual void SetTint (int tintColor) => Tint = tintColor;

        internal int? Tint { get; private set; }

        /// <summary>
        /// Every drawable here returns itself and shares its state; on Android, ColorDrawable and
        /// GradientDrawable give the instance its own state on the first Mutate call.
        /// </summary>
        public virtual Drawable Mutate () => this;
    }

    [Register ("android/graphics/drawable/ColorDrawable", DoNotGenerateAcw = true)]
    public class ColorDrawable : Drawable
    {
        public ColorDrawable (Color color)
        {
            Color = color;
        }

        internal virtual Color Color { get; set; }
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

        internal Orientation GradientOrientation { get; private set; }

        internal int[] Colors { get; private set; }

        internal Color? SolidColor { get; private set; }

        internal ShapeType Shape { get; private set; }

        internal float[] CornerRadii { get; private set; }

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

            internal string Name { get; }
            public static Orientation LeftRight { get; } = new Orientation ("LEFT_RIGHT");
        }
    }

    public enum ShapeType
    {
        Rectangle = 0,
    }
}
