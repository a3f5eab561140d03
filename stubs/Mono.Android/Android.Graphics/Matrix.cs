// Stand-in for Android.Graphics.Matrix (Mono.Android): a 3x3 affine transform. The arithmetic is plain
// and done for real as callers compose rotations and scales.
using System;
using Android.Runtime;

namespace Android.Graphics
{
    /// <summary>
    /// Keeps the nine matrix values row by row, starting from identity. SetRotate and SetScale
    /// replace them; PreRotate multiplies by a rotation on the right, and PostScale by a scale on
    /// the left.
    /// </summary>
    [Register ("android/graphics/Matrix", DoNotGenerateAcw = true)]
    public class Matrix : Java.Lang.Object
    {
        float[] v = Identity ();

        public Matrix ()
        {
        }

        internal static float[] Identity () => new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        /// <summary>The nine values, row by row, as Android's GetValues gives them.</summary>
        internal float[] Values => v;

        static float[] Multiply (float[] a, float[] b)
        {
            var r = new float[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return r;
        }

        static float[] Rotation (float degrees, float px, float py)
        {
            var rad = degrees * Math.PI / 180.0;
            var c = (float) Math.Cos (rad);
            var s = (float) Math.Sin (rad);
            return new float[] { c, -s, s * py + (1 - c) * px, s, c, -s * px + (1 - c) * py, 0, 0, 1 };
        }

        static float[] Scaling (float sx, float sy, float px, float py) => new float[] { sx, 0, px - sx * px, 0, sy, py - sy * py, 0, 0, 1 };
        public void SetRotate (float degrees) => v = Rotation (degrees, 0, 0);

        public void SetScale (float sx, float sy) => v = Scaling (sx, sy, 0, 0);

        public bool PreRotate (float degrees) { v = Multiply (v, Rotation (degrees, 0, 0)); return true; }

        public bool PostScale (float sx, float sy) { v = Multiply (Scaling (sx, sy, 0, 0), v); return true; }
    }
}
