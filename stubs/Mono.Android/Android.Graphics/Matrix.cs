// Stand-in for Android.Graphics.Matrix (Mono.Android): a 3x3 affine transform. The arithmetic is plain
// and done for real, as callers compose rotations and scales and read the values back.
using System;
using Android.Runtime;

namespace Android.Graphics
{
    [Register ("android/graphics/Matrix", DoNotGenerateAcw = true)]
    public class Matrix : Java.Lang.Object
    {
        public const int MscaleX = 0;
        public const int MskewX = 1;
        public const int MtransX = 2;
        public const int MskewY = 3;
        public const int MscaleY = 4;
        public const int MtransY = 5;

        float[] v = Identity ();

        public Matrix ()
        {
        }

        public Matrix (Matrix src)
        {
            Set (src);
        }

        static float[] Identity () => new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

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

        static float[] Translation (float dx, float dy) => new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 };

        public bool IsIdentity
        {
            get {
                var id = Identity ();
                for (int i = 0; i < 9; i++)
                    if (v[i] != id[i])
                        return false;
                return true;
            }
        }

        public void Reset () => v = Identity ();

        public void Set (Matrix src) => v = src == null ? Identity () : (float[]) src.v.Clone ();

        public void GetValues (float[] values) => Array.Copy (v, values, 9);

        public void SetValues (float[] values) => Array.Copy (values, v, 9);

        public void SetRotate (float degrees) => v = Rotation (degrees, 0, 0);

        public void SetRotate (float degrees, float px, float py) => v = Rotation (degrees, px, py);

        public void SetScale (float sx, float sy) => v = Scaling (sx, sy, 0, 0);

        public void SetScale (float sx, float sy, float px, float py) => v = Scaling (sx, sy, px, py);

        public void SetTranslate (float dx, float dy) => v = Translation (dx, dy);

        public bool PreRotate (float degrees) { v = Multiply (v, Rotation (degrees, 0, 0)); return true; }

        public bool PreRotate (float degrees, float px, float py) { v = Multiply (v, Rotation (degrees, px, py)); return true; }

        public bool PreScale (float sx, float sy) { v = Multiply (v, Scaling (sx, sy, 0, 0)); return true; }

        public bool PreTranslate (float dx, float dy) { v = Multiply (v, Translation (dx, dy)); return true; }

        public bool PostRotate (float degrees) { v = Multiply (Rotation (degrees, 0, 0), v); return true; }

        public bool PostRotate (float degrees, float px, float py) { v = Multiply (Rotation (degrees, px, py), v); return true; }

        public bool PostScale (float sx, float sy) { v = Multiply (Scaling (sx, sy, 0, 0), v); return true; }

        public bool PostScale (float sx, float sy, float px, float py) { v = Multiply (Scaling (sx, sy, px, py), v); return true; }

        public bool PostTranslate (float dx, float dy) { v = Multiply (Translation (dx, dy), v); return true; }

        public void MapPoints (float[] pts)
        {
            for (int i = 0; i + 1 < pts.Length; i += 2) {
                float x = pts[i], y = pts[i + 1];
                pts[i] = v[0] * x + v[1] * y + v[2];
                pts[i + 1] = v[3] * x + v[4] * y + v[5];
            }
        }
    }
}
