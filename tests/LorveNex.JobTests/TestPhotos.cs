/*
 * Builds camera-style JPEG files for the tests, so that image handling can be tested on
 * orientation, capture time and position. Write draws a half-dark, half-light bitmap with
 * SkiaSharp and encodes it as a JPEG. It then splices an APP1 segment right after the JPEG's
 * two-byte start marker and saves the result under a unique temp path. Exif builds that segment's
 * payload by hand as a big-endian TIFF block. Every offset it writes counts from the "MM" header,
 * not from the "Exif" prefix.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;

namespace LorveNex.JobTests
{
    /// <summary>Photos as a phone's camera writes them: a JPEG with an EXIF segment (orientation, when taken, where).</summary>
    public static class TestPhotos
    {
        /// <summary>A JPEG file of the size given, its left half dark and right half light, with the EXIF tags given.</summary>
        public static string Write(string name, int width, int height, int orientation = 1, DateTime? taken = null, double[] at = null)
        {
            byte[] jpeg;
            using (var bitmap = new SKBitmap(width, height))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                // Only the left half is darkened. This keeps the picture asymmetric, so a rotation
                // for the orientation tag can be detected.
                canvas.DrawRect(0, 0, width / 2, height, new SKPaint { Color = SKColors.Black });
                jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 80).ToArray();
            }
            var exif = Exif(orientation, taken, at);
            // The JPEG segment length counts its own two length bytes plus the payload, stored
            // high byte first.
            var segment = new byte[] { 0xFF, 0xE1, (byte)((exif.Length + 2) >> 8), (byte)(exif.Length + 2) };
            // The GUID keeps files from parallel or repeated tests apart.
            var path = Path.Combine(Path.GetTempPath(), $"{Path.GetFileNameWithoutExtension(name)}-{Guid.NewGuid():N}.jpg");
            // The first two bytes are the JPEG start-of-image marker. The EXIF segment must follow
            // it directly.
            File.WriteAllBytes(path, jpeg.Take(2).Concat(segment).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            return path;
        }

        /// <summary>"Exif\0\0" and a big-endian TIFF block: IFD0 (orientation, date, the GPS IFD's place), then the GPS IFD.</summary>
        static byte[] Exif(int orientation, DateTime? taken, double[] at)
        {
            var data = new MemoryStream();
            void U16(int v) => data.Write(new[] { (byte)(v >> 8), (byte)v }, 0, 2);
            void U32(long v) => data.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4);
            void Entry(int tag, int type, int count, long value) { U16(tag); U16(type); U32(count); U32(value); }
            var date = System.Text.Encoding.ASCII.GetBytes((taken ?? DateTime.Now).ToString("yyyy:MM:dd HH:mm:ss") + "\0");
            // The IFD0 size is 8 header bytes, a 2-byte count, 12 bytes per entry and a 4-byte
            // next-IFD offset. With GPS that is 8+2+36+4=50, so the 20-byte date goes at 50 and
            // the GPS IFD at 70. The GPS IFD has four entries, so its rationals start at
            // 70+2+48+4=124.
            int entries = at == null ? 2 : 3, dateAt = 8 + 2 + entries * 12 + 4, gpsAt = dateAt + date.Length, degreesAt = gpsAt + 2 + 4 * 12 + 4;
            data.Write(new byte[] { (byte)'M', (byte)'M', 0, 42 }, 0, 4);
            // The offset of IFD0 within the TIFF block: right after the 8-byte header.
            U32(8);
            U16(entries);
            // In a big-endian TIFF, a SHORT value sits in the top two bytes of the 4-byte field,
            // hence the shift by 16.
            Entry(0x0112, 3, 1, (long)orientation << 16);
            // The ASCII date is longer than 4 bytes, so the entry holds its offset. The date
            // itself is written just after IFD0.
            Entry(0x0132, 2, date.Length, dateAt);
            if (at != null)
                Entry(0x8825, 4, 1, gpsAt);
            U32(0);
            data.Write(date, 0, date.Length);
            if (at != null)
            {
                U16(4);
                // The one-letter reference and its NUL fit inside the value field, left-aligned by
                // the shift.
                Entry(1, 2, 2, (at[0] < 0 ? 'S' : 'N') << 24);
                // Latitude points at three rationals (24 bytes). Longitude follows at degreesAt +
                // 24.
                Entry(2, 5, 3, degreesAt);
                Entry(3, 2, 2, (at[1] < 0 ? 'W' : 'E') << 24);
                Entry(4, 5, 3, degreesAt + 24);
                U32(0);
                foreach (var degrees in at)
                {
                    // Degrees are stored as a rational over 1000000, which keeps six decimal
                    // places. For example, 35.05 becomes 35050000/1000000.
                    U32((long)Math.Round(Math.Abs(degrees) * 1000000));
                    U32(1000000);
                    for (var i = 0; i < 4; i++)
                        U32(i % 2); // 0/1 minutes, 0/1 seconds
                }
            }
            return System.Text.Encoding.ASCII.GetBytes("Exif\0\0").Concat(data.ToArray()).ToArray();
        }
    }
}
